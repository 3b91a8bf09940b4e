/*
 * Defines the buildable Turret item, crafted from 5 Iron bars and 5 Rock, whose sprite, prefab and
 * material come from the bundle loaded in ModLoader.
 */
using BepInEx;
using SuperMuckApi;
using UnityEngine;

namespace MuckTurrets
{
    public class TurretItem: ModdedItem
    {
        public TurretItem()
        {
            name = "Turret";
            description = "do not get too close.";
            sprite = ModLoader.assetBundle.LoadAsset<Sprite>("TurretItem");
            buildable = true;
            prefab = ModLoader.assetBundle.LoadAsset<GameObject>("Turret");
            // Each placed copy of the prefab then carries the targeting, shooting and upgrade
            // logic, and its Awake needs Head and Text/AmmoText children on the prefab.
            prefab.AddComponent<TurretAI>();
            material = ModLoader.assetBundle.LoadAsset<Material>("CannonMat");
            AddRequirement(new ModdedCraftRequirement("Iron bar", 5));
            AddRequirement(new ModdedCraftRequirement("Rock", 5));
            craftable = true;
            craftAmount = 1;
            unlockWithFirstRequirementOnly = true;
            craftingType = CraftingType.building;
            tab = (int)CraftingTab.Equipment;
        }
    }
}
