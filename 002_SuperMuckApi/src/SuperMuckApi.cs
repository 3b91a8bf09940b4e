using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace SuperMuckApi
{
	/// <summary>
	/// BepInEx plugin whose Awake applies every Harmony patch in the assembly, switching on the
	/// command and item patches, and which offers GiveItem as a command handler.
	/// </summary>
	[BepInPlugin("Belrerel.SuperMuckApi", "SuperMuckApi", "1.0.0")]
	public class SuperMuckApi : BaseUnityPlugin
	{
		public static void GiveItem(string[] Args)
		{
			InventoryItem newitem = new InventoryItem();
			
			// Args[0] is the command name, so this expects "/cmd ItemName Count"; a missing
			// argument or a non-numeric count throws.
			newitem.Copy(ItemManager.Instance.GetItemByName(Args[1]), int.Parse(Args[2]));
			InventoryUI.Instance.AddItemToInventory(newitem);
		}
		
    	public void Awake()
		{
			Harmony harmony = new Harmony("Belrerel.SuperMuckApi.Harmony");
			harmony.PatchAll();
		}
	}
}
