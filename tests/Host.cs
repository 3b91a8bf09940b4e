/*
 * Shared fixture for the tests. Its static constructor loads the two plug-ins, registers two extra
 * items and starts the game once per test run. The helpers copy items, read the inventory, step
 * frames, build turrets and spawn mobs. Test parallelization is off because every test works in
 * this one static scene.
 */
using System;
using System.Linq;
using BepInEx;
using MuckTurrets;
using SuperMuckApi;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads both plug-ins once, as the example does, with one item that no station crafts, then starts the game.
static class Host
{
    static Host()
    {
        Chainloader.Start(AppContext.BaseDirectory, "SuperMuckApi.dll", "MuckTurrets.dll");
        // Sign's recipe names Post, which is registered only after Sign.
        ModedItemManager.RegisterItem(new ModdedItem { name = "Sign", craftable = false, craftingType = CraftingType.building, craftRequirement = { new ModdedCraftRequirement("Rock", 1), new ModdedCraftRequirement("Post", 1) } });
        ModedItemManager.RegisterItem(new ModdedItem { name = "Post", craftable = false });
        Game.Start();
    }

    /// <summary>
    /// Calling this empty method is enough to run the static constructor, and it runs once.
    /// </summary>
    public static void Start() { }

    public static InventoryItem Item(string name, int amount = 1)
    {
        // A separate object with its own amount, so changing the stack's amount leaves the
        // manager's item as it was.
        InventoryItem item = new InventoryItem();
        item.Copy(ItemManager.Instance.GetItemByName(name), amount);
        return item;
    }

    public static void ClearInventory() => InventoryUI.Instance.allCells.ToList().ForEach(cell => cell.RemoveItem());

    public static string[] Inventory() => InventoryUI.Instance.allCells.Where(cell => cell.currentItem != null)
        .Select(cell => cell.currentItem.amount + " " + cell.currentItem.name).ToArray();

    public static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(found => found.name == name);

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(0.25f);
    }

    public static TurretAI Build(Vector3 position)
    {
        // The turret is built without touching the inventory.
        GameObject turret = Object.Instantiate(ItemManager.Instance.GetItemByName("Turret").prefab);
        turret.transform.position = position;
        return turret.GetComponent<TurretAI>();
    }

    public static HitableMob Mob(MobType.MobBehaviour behaviour, Vector3 position, int hp = 10, bool boss = false)
    {
        MobType type = ScriptableObject.CreateInstance<MobType>();
        type.behaviour = behaviour;
        type.boss = boss;
        return Game.SpawnMob(type, position, hp);
    }
}
