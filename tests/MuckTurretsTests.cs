using System.Linq;
using HarmonyLib;
using MuckTurrets;
using SuperMuckApi;
using TMPro;
using UnityEngine;
using Xunit;

public class MuckTurretsTests
{
    /// <summary>
    /// This makes sure the Host static constructor has run before any test body.
    /// </summary>
    public MuckTurretsTests() => Host.Start();

    private static TextMeshProUGUI AmmoText(TurretAI turret) => turret.transform.Find("Text/AmmoText").GetComponent<TextMeshProUGUI>();

    private static string Bar(int id) => ItemManager.Instance.allItems[id].name;

    private static string Recipe(InventoryItem item) => string.Join(", ", item.requirements.Select(requirement => requirement.amount + " " + requirement.item.name));

    [Fact]
    public void StartLoadsTheBundleAndRegistersItemsAndGive()
    {
        Assert.NotNull(ModLoader.assetBundle);
        Assert.Equal(new[] { "Turret", "Turret Ammo" }, ModedItemManager.moddedItems.Take(2).Select(item => item.name));
        Assert.Contains("give", CommandManager.Commands);
        Assert.Contains("belrerel.mucktorrets.harmony", Harmony.GetPatchInfo(AccessTools.Method(typeof(PlayerStatus), "Update")).Owners);
    }

    [Fact]
    public void TurretItemsAreBuiltAtTheBuildingStation()
    {
        InventoryItem turret = ItemManager.Instance.GetItemByName("Turret"), ammo = ItemManager.Instance.GetItemByName("Turret Ammo");
        Assert.Equal(("5 Iron bar, 5 Rock", 1, true, true), (Recipe(turret), turret.craftAmount, turret.buildable, turret.prefab.GetComponent<TurretAI>() != null));
        Assert.Equal(("2 Iron bar", 5, 1000), (Recipe(ammo), ammo.craftAmount, ammo.max));
        Assert.Equal(new[] { turret, ammo }, Host.Find<CraftingUI>("building").tabs[(int)CraftingTab.Equipment].items);

        // Clearing first means the assertion sees only the ids unlocked by this one Iron bar: both
        // turret items, in id order.
        UiEvents.Instance.unlocked.Clear();
        InventoryUI.Instance.AddItemToInventory(Host.Item("Iron bar"));
        Assert.Equal(new[] { turret.id, ammo.id }, UiEvents.Instance.unlocked.OrderBy(id => id));
    }

    [Fact]
    public void GiveTypedInTheChat()
    {
        Host.ClearInventory();
        ChatBox.Instance.ChatCommand("/give Turret_Ammo 50");
        Assert.Equal(new[] { "50 Turret Ammo" }, Host.Inventory());
    }

    [Fact]
    public void BuiltTurretWakesWithItsPartsAndShowsNoAmmoToThePlayer()
    {
        TurretAI turret = Host.Build(new Vector3(3000, 0, 0));
        Assert.Same(turret.transform.Find("Head").gameObject, turret.Head);
        Assert.Equal((100, 100), (turret.hitable.hp, turret.hitable.maxHp));
        Host.Frames(1);
        TextMeshProUGUI text = AmmoText(turret);
        Assert.Equal(("No Ammo", (PlayerStatus.Instance.transform.position - text.transform.position).normalized), (text.text, text.transform.forward));
    }

    [Fact]
    public void RightClickMovesTheSelectedAmmoStackIntoTheTurret()
    {
        // From x = 2000 the ray down +z meets near at 9 units, inside the 10-unit reach; from x =
        // 2010, far is 15 away and out of reach.
        TurretAI near = Host.Build(new Vector3(2000, 0, 9)), far = Host.Build(new Vector3(2010, 0, 15));
        Host.ClearInventory();
        InventoryUI.Instance.AddItemToInventory(Host.Item("Turret Ammo", 30));
        InventoryUI.Instance.AddItemToInventory(Host.Item("Iron bar"));
        InventoryCell ammo = InventoryUI.Instance.allCells[0], bar = InventoryUI.Instance.allCells[1];
        void RightClick(InventoryCell selected, float x)
        {
            Camera.main.transform.position = new Vector3(x, 0, 0);
            Camera.main.transform.forward = new Vector3(0, 0, 1);
            Hotbar.Instance.currentItem = selected?.currentItem;
            Input.PressMouseButton(1);
            Host.Frames(1);
        }
        // No item, then a non-ammo item, then ammo aimed at the far turret: none of these may load
        // anything.
        RightClick(null, 2000);
        RightClick(bar, 2000);
        RightClick(ammo, 2010);
        Assert.Equal((0, 0), (near.Ammo, far.Ammo));
        Assert.Equal(new[] { "30 Turret Ammo", "1 Iron bar" }, Host.Inventory());

        // The whole stack of 30 goes in, its cell empties and the hotbar selection is cleared.
        RightClick(ammo, 2000);
        Assert.Equal((30, "1 Iron bar", null), (near.Ammo, Host.Inventory().Single(), Hotbar.Instance.currentItem));
    }

    [Fact]
    public void TurretTargetsOnlyAggressiveMobsInRangeAndBossesApart()
    {
        TurretAI turret = Host.Build(new Vector3(4000, 0, 0));
        // A neutral mob at 5 units and an aggressive one at 25 units: neither becomes a target,
        // the second because it is out of range.
        Host.Mob(MobType.MobBehaviour.Neutral, new Vector3(4005, 0, 0));
        HitableMob mob = Host.Mob(MobType.MobBehaviour.Aggressive, new Vector3(4025, 0, 0));
        Host.Frames(1);
        Assert.Null(turret.target);
        // A boss at 10 units goes to bossTarget, not to target.
        HitableMob boss = Host.Mob(MobType.MobBehaviour.BossSpawnsAdds, new Vector3(4010, 0, 0), boss: true);
        Host.Frames(1);
        Assert.Equal((boss, null), (turret.bossTarget, turret.target));
        // With the boss moved out to 30 and the mob in to 15, bossTarget clears and the mob is
        // taken; moving the mob back to 25 drops it again.
        boss.transform.position = new Vector3(4030, 0, 0);
        mob.transform.position = new Vector3(4015, 0, 0);
        Host.Frames(1);
        Assert.Equal((null, mob), (turret.bossTarget, turret.target));
        mob.transform.position = new Vector3(4025, 0, 0);
        Host.Frames(1);
        Assert.Null(turret.target);
    }

    [Fact]
    public void TurretShootsItsTargetDeadThenTheNextWhileAmmoLasts()
    {
        TurretAI turret = Host.Build(new Vector3(6000, 0, 0));
        // Both mobs are 10 units away with 10 hp each; the test expects the first one to be
        // picked.
        HitableMob first = Host.Mob(MobType.MobBehaviour.Aggressive, new Vector3(6000, 0, 10));
        HitableMob second = Host.Mob(MobType.MobBehaviour.Aggressive, new Vector3(6010, 0, 0));
        // With no ammo the turret takes a target but does no damage.
        Host.Frames(2);
        Assert.Equal((first, 10), (turret.target, first.hp));

        // With three rounds, one shot takes hp from 10 to 5, so a shot deals 5 damage, and the
        // text shows the 2 rounds left.
        turret.Ammo = 3;
        Host.Frames(1);
        Assert.Equal((5, 2, "2"), (first.hp, turret.Ammo, AmmoText(turret).text));
        Assert.Equal(new Vector3(0, 0, 1), turret.Head.transform.forward);
        // Two more frames (0.5 s) pass without a hit, then the third kills the mob, so the shots
        // land 0.75 s apart here.
        Host.Frames(2);
        Assert.Equal(5, first.hp);
        Host.Frames(1);
        Assert.True(first == null);

        // The last round goes into second, taking its hp from 10 to 5 and leaving 0 ammo, so the
        // text reads No Ammo and three more frames deal nothing.
        Host.Frames(3);
        Assert.Equal((second, 5, "No Ammo"), (turret.target, second.hp, AmmoText(turret).text));
        Host.Frames(3);
        Assert.Equal(5, second.hp);

        // Zero hp makes the turret destroy itself within one frame.
        turret.hitable.hp = 0;
        Host.Frames(1);
        Assert.True(turret == null);
    }

    [Fact]
    public void UpgradeGoesThroughTheMetalsUpToChunkium()
    {
        TurretAI turret = Host.Build(new Vector3(5000, 0, 0));
        // Each upgrade costs 5 of the next level's bar and adds 10 damage, 10 range and 20 max hp,
        // while cutting timeToShoot by 0.05. The head and the base take the bar's material, named
        // like GoldMat.
        foreach (string bar in new[] { "Gold bar", "Mithril bar", "Adamantite bar", "Obamium bar", "Chunkium bar" })
        {
            Assert.True(turret.isUpgradable());
            Assert.Equal((bar, bar, bar, 5), (turret.getUpgradeItem(), turret.getNextLevelName(), Bar(turret.getUpgradeItemID()), turret.getUpgradeCost()));
            var before = (turret.Damage, turret.Distance, turret.hitable.maxHp, turret.timeToShoot);
            turret.upgrade();
            string material = bar.Replace(" bar", "Mat");
            Assert.Equal((material, material), (turret.Head.GetComponent<MeshRenderer>().material.name, turret.transform.Find("Base/Cube (1)").GetComponent<MeshRenderer>().material.name));
            Assert.Equal((before.Damage + 10, before.Distance + 10, before.maxHp + 20, before.timeToShoot - 0.05f), (turret.Damage, turret.Distance, turret.hitable.maxHp, turret.timeToShoot));
        }
        // Chunkium is the last level: a further upgrade keeps it, and damage 55 is the base 5 plus
        // five steps of 10.
        Assert.False(turret.isUpgradable());
        turret.upgrade();
        Assert.Equal((TurretUpgrades.Chunkium, 55), (turret.upgradeLevel, turret.Damage));
    }

    [Fact]
    public void RepairNamesTheLevelsBarAndAddsHp()
    {
        TurretAI turret = Host.Build(new Vector3(7000, 0, 0));
        Assert.Equal((turret.hitable, false), (turret.getHitable(), turret.isRepairable()));
        turret.hitable.hp = 50;
        Assert.True(turret.isRepairable());
        // One repair adds 20 hp, taking 50 to 70.
        turret.repair();
        Assert.Equal(70, turret.hitable.hp);
        // A repair costs 2 of the current level's bar, from Iron before any upgrade to Chunkium
        // after the last one.
        foreach (string bar in new[] { "Iron bar", "Gold bar", "Mithril bar", "Adamantite bar", "Obamium bar", "Chunkium bar" })
        {
            Assert.Equal((bar, bar, 2), (turret.getRepairItem(), Bar(turret.getRepairItemID()), turret.getRepairCost()));
            turret.upgrade();
        }
    }

    [Fact]
    public void PickUpGivesBackTheTurretAndItsAmmo()
    {
        Host.ClearInventory();
        TurretAI empty = Host.Build(new Vector3(8000, 0, 0));
        empty.destroy();
        Assert.Equal(("1 Turret", true), (Host.Inventory().Single(), empty == null));

        // A second pick-up stacks onto the Turret already held, and the 7 loaded rounds come back
        // as a separate Turret Ammo stack.
        TurretAI loaded = Host.Build(new Vector3(8000, 0, 0));
        loaded.Ammo = 7;
        loaded.destroy();
        Assert.Equal(new[] { "2 Turret", "7 Turret Ammo" }, Host.Inventory());
    }
}
