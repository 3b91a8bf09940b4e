/*
 * ModdedItem is an InventoryItem whose constructor sets every base field to a default, so a mod
 * only changes what differs. It adds fields the item manager reads at registration and setup:
 * requirements named by item name, a crafting tab index and a CraftingType. ModdedCraftRequirement
 * pairs an item name with an amount and is turned into a real requirement only after all items
 * exist.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace SuperMuckApi
{
    public class ModdedItem : InventoryItem
    {
        /// <summary>
        /// Requirements hold names rather than items because the named items may not exist yet when
        /// the modded item is built.
        /// </summary>
        public List<ModdedCraftRequirement> craftRequirement = new List<ModdedCraftRequirement>();
        
        /// <summary>
        /// Index into the tabs array of the matching crafting UI, so it must be within that array's
        /// range.
        /// </summary>
        public int tab = 0;
        
        /// <summary>
        /// The member name is compared as a string with a crafting UI's object name, so the exact
        /// spelling decides where the item appears.
        /// </summary>
        public CraftingType craftingType = CraftingType.Handcrafting;
        public string StationCraft;
        
        public void AddRequirement(params ModdedCraftRequirement[] requirements)
        {
            foreach (ModdedCraftRequirement requirement in requirements)
            {
                craftRequirement.Add(requirement);
            }
        }
        
        public ModdedItem()
        {
            important = false;
            
            // Placeholder only: registration and item setup each assign a new id.
            id = 0;
            
            name = "ModdedItem";
            description = "a Modded Item.";
            
            type = ItemType.Item;
            
            tier = 0;
            
            rotationOffset = new Vector3(0f, 0f, 0f);
            positionOffset = new Vector3(0f, 0f, 0f);
            scale = 1f;
            
            stackable = true;
            amount = 15;
            max = 69;
            
            resourceDamage = 1;
            attackDamage = 1;
            attackSpeed = 2f;
            attackRange = 0f;
            sharpness = 0f;
            
            craftable = true;
            unlockWithFirstRequirementOnly = false;
            // Left empty here; the real array is built from craftRequirement during item setup.
            requirements = new CraftRequirement[]{};
            
            craftAmount = 5;
            stationRequirement = this;
            
            buildable = false;
            grid = false;
            buildRotation = new Vector3(0f, 0f, 0f);
            
            processable = false;
            processType = ProcessType.MakePlus;
            processTime = 0f;
            
            heal = 0f;
            hunger = 0f;
            stamina = 0f;
            
            armor = 0;
            swingFx = false;
            
            tag = ItemTag.None;
            rarity = ItemRarity.Common;
            attackTypes = new MobType.Weakness[]{};
        }
    }

    public class ModdedCraftRequirement
    {
        public string name;
        public int amount;

        public ModdedCraftRequirement(string name, int amount)
        {
            this.name = name;
            this.amount = amount;
        }
    }
	
	public enum CraftingType
	{
		Handcrafting,
		WorkbenchNew,
		AnvilNew,
		building
	}

	public enum CraftingTab
	{
		Equipment
	}
}
