/*
 * Plugin entry point: on Awake it applies every Harmony patch in this assembly, loads the asset
 * bundle stored beside the plugin DLL, registers the turret and ammo items and adds a give
 * command.
 */
using BepInEx;
using HarmonyLib;
using SuperMuckApi;
using UnityEngine;
using System.Reflection;

namespace MuckTurrets
{
    [BepInPlugin("belrerel.muckturrets", "Muck Turrets", "1.0.5")]
    public class ModLoader : BaseUnityPlugin
    {

        public static AssetBundle assetBundle;
        public void Awake()
        {
            Harmony harmony = new Harmony("belrerel.mucktorrets.harmony");
            harmony.PatchAll();

            string path = Assembly.GetExecutingAssembly().Location;
            // Keeps the path up to and including the last backslash, so folder\x.dll yields
            // folder\ and the bundle is looked up in the same directory.
            int index = path.LastIndexOf('\\') + 1;

            string folder = path.Substring(0, index);
            string assetPath = folder + "muckturrets";

            // Must happen before the items are built, because their constructors read sprites,
            // prefabs and materials from this bundle.
            assetBundle = AssetBundle.LoadFromFile(assetPath);

            ModedItemManager.RegisterItem(new TurretItem());
            ModedItemManager.RegisterItem(new TurretAmmoItem());
            CommandManager.RegisterCommand("give", Give);
        }

        public static void Give(string[] Args)
        {
            InventoryItem item = new InventoryItem();
            // Args[1] is the item name with underscores for spaces and Args[2] the count, so give
            // Turret_Ammo 50 adds 50 Turret Ammo.
            item.Copy(ItemManager.Instance.GetItemByName(Args[1].Replace("_", " ")), int.Parse(Args[2]));
            InventoryUI.Instance.AddItemToInventory(item);
        }
    }
}
