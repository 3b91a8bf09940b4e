using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace SuperMuckApi
{
	/// <summary>
	/// Registered modded items are kept in a static list and merged into the game through Harmony
	/// postfixes. RegisterItem copies a template into a new ScriptableObject. When
	/// ItemManager.InitAllItems runs, each listed item gets the next id after the game's items and
	/// its name-based requirements are resolved. CraftingUI.Awake then appends craftable items to
	/// the matching tab. Each item added to the inventory triggers a recipe check for modded items
	/// that need it. Only items registered before InitAllItems runs are added to the game.
	/// </summary>
	[HarmonyPatch]
	public static class ModedItemManager
	{
		public static readonly List<ModdedItem> moddedItems = new List<ModdedItem>();

		public static InventoryItem RegisterItem(ModdedItem item)
		{
			ModdedItem registeredItem = ScriptableObject.CreateInstance<ModdedItem>();
			registeredItem.Copy(item, 1);
			// The list is shared with the template, not copied, so later edits to the template's
			// requirements also reach the registered item.
			registeredItem.craftRequirement = item.craftRequirement;
			registeredItem.craftingType = item.craftingType;
			registeredItem.tab = item.tab;

			// Temporary id equal to the list index; InitAllItems overwrites it.
			registeredItem.id = moddedItems.Count;
			moddedItems.Add(registeredItem);
			return registeredItem;
		}

		[HarmonyPatch(typeof(ItemManager), "InitAllItems")]
		[HarmonyPostfix]
		static void InitAllItems()
		{
			foreach (ModdedItem item in moddedItems)
			{
				// Count is used as the new key, which assumes the existing keys are 0 to Count-1:
				// with 100 game items the first modded item becomes 100.
				item.id = ItemManager.Instance.allItems.Count;
				ItemManager.Instance.allItems.Add(item.id, item);
			}
			// A second pass runs after every id is set, so a requirement can name another modded
			// item.
			foreach (ModdedItem item in moddedItems)
			{
				InventoryItem.CraftRequirement[] craftRequirements = new InventoryItem.CraftRequirement[item.craftRequirement.Count];
				int i = 0;
				foreach (ModdedCraftRequirement requirement in item.craftRequirement)
				{
					InventoryItem.CraftRequirement craftRequirement = new InventoryItem.CraftRequirement();
					craftRequirement.item = ItemManager.Instance.GetItemByName(requirement.name);
					craftRequirement.amount = requirement.amount;
					craftRequirements[i] = craftRequirement;
					i++;
				}
				item.requirements = craftRequirements;
			}
		}
		
		[HarmonyPatch(typeof(CraftingUI), "Awake")]
		[HarmonyPostfix]
		private static void CraftingPostfix(CraftingUI __instance)
		{
			foreach (ModdedItem moddedItem in moddedItems)
			{
				if (moddedItem.craftingType.ToString() == __instance.name)
				{
					if (moddedItem.craftable)
					{
						InventoryItem[] oldItems =__instance.tabs[moddedItem.tab].items;
						// Arrays have a fixed size, so the tab receives a new array one slot
						// longer with the modded item at the end.
						InventoryItem[] newItems = new InventoryItem[oldItems.Length + 1];
						oldItems.CopyTo(newItems, 0);
						newItems[oldItems.Length] = ItemManager.Instance.allItems[moddedItem.id];
						__instance.tabs[moddedItem.tab].items = newItems;
					}
				}
			}
		}

		[HarmonyPatch(typeof(InventoryUI), "AddItemToInventory")]
		[HarmonyPostfix]
		static void AddItemToInventoryPostfix(InventoryItem item)
		{
			foreach (ModdedItem moddedItem in moddedItems)
			{
				if (moddedItem.craftable)
				{
					foreach (ModdedCraftRequirement moddedItemCraftRequirement in moddedItem.craftRequirement)
					{
						// When the added item's name appears in a modded recipe, that recipe's
						// item id is re-checked.
						if (moddedItemCraftRequirement.name == item.name)
                    	{
                    		UiEvents.Instance.CheckProcessedItem(moddedItem.id);
                    	}
					}
				}
			}
		}
	}
}
