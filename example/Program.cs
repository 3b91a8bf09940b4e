// The host's part: loads both plug-ins as BepInEx would, starts the stand-in game, then plays each job once as a player would.
using System;
using System.Linq;
using BepInEx;
using MuckTurrets;
using MuckUpgradeBuildings;
using SuperMuckApi;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

// The plug-in assemblies load before Game.Start, so each plug-in's Awake runs before any of the
// game's managers exist.
Chainloader.Start(AppContext.BaseDirectory, "SuperMuckApi.dll", "MuckTurrets.dll");
Game.Start();

string Inventory() => string.Join(", ", InventoryUI.Instance.allCells.Where(cell => cell.currentItem != null)
    .Select(cell => $"{cell.currentItem.amount} {cell.currentItem.name}"));

// The underscore in Turret_Ammo gives the item named Turret Ammo, whose name has a space.
foreach (string message in new[] { "/give Turret 1", "/give Turret_Ammo 20" })
{
    ChatBox.Instance.ChatCommand(message);
    Console.WriteLine($"Chat {message}: inventory {Inventory()}");
}

CraftingUI station = Object.FindObjectsOfType<CraftingUI>().First(ui => ui.name == "building");
Console.WriteLine("Building station, Equipment tab: " + string.Join(", ", station.tabs[(int)CraftingTab.Equipment].items.Select(item => item.name)));

// Building by hand: a clone of the Turret item's prefab, whose components wake during Instantiate,
// and the inventory cell emptied as if the item were used up.
InventoryCell turretCell = InventoryUI.Instance.allCells.First(cell => cell.currentItem?.name == "Turret");
GameObject turret = Object.Instantiate(turretCell.currentItem.prefab);
turretCell.RemoveItem();
// Five units ahead of the camera, which looks down +z by default, so inside the 10-unit reach of
// the right-click ray cast.
turret.transform.position = Camera.main.transform.position + new Vector3(0, 0, 5);
TurretAI ai = turret.GetComponent<TurretAI>();
TextMeshProUGUI ammoText = turret.transform.Find("Text/AmmoText").GetComponent<TextMeshProUGUI>();
Console.WriteLine($"Built {turret.name} from the inventory's Turret at {turret.transform.position}, {ai.hitable.hp}/{ai.hitable.maxHp} hp");

// Selecting the ammo stack and pressing the right button lets the PlayerStatus.Update postfix load
// the whole stack in the next frame; the press is cleared when that frame ends.
Hotbar.Instance.currentItem = InventoryUI.Instance.allCells.First(cell => cell.currentItem?.name == "Turret Ammo").currentItem;
Input.PressMouseButton(1);
Engine.Frame(0.25f);
Console.WriteLine($"Right-clicked Turret Ammo into the turret: Ammo {ai.Ammo}, ammo text {ammoText.text}, inventory {Inventory()}");

MobType type = ScriptableObject.CreateInstance<MobType>();
type.name = "Goblin";
type.behaviour = MobType.MobBehaviour.Aggressive;
// The offset (6, 0, 8) puts the mob sqrt(36 + 64) = 10 units from the turret, with 30 hp.
HitableMob mob = Game.SpawnMob(type, turret.transform.position + new Vector3(6, 0, 8), 30);
float start = Engine.time;
// At most 100 frames of 0.25 s, which is 25 s of game time; a destroyed mob compares equal to
// null, which ends the loop early.
for (int frame = 0; frame < 100 && mob != null; frame++)
    Engine.Frame(0.25f);
Console.WriteLine($"Aggressive {type.name} 10 away shot dead: {mob == null} after {Engine.time - start}s, Head facing {ai.Head.transform.forward}, ammo text {ammoText.text}");

Upgradable building = turret.GetComponent<Upgradable>();
Console.WriteLine($"Upgradable: {building.isUpgradable()}, to {building.getNextLevelName()} for {building.getUpgradeCost()} {building.getUpgradeItem()} (item {building.getUpgradeItemID()})");
building.upgrade();
Console.WriteLine($"Upgraded: {ai.upgradeLevel}, Head {ai.Head.GetComponent<MeshRenderer>().material.name}, damage {ai.Damage}, range {ai.Distance}, {building.getHitable().hp}/{building.getHitable().maxHp} hp");
Console.WriteLine($"Repairable: {building.isRepairable()}, for {building.getRepairCost()} {building.getRepairItem()} (item {building.getRepairItemID()})");
building.repair();
Console.WriteLine($"Repaired: {building.getHitable().hp}/{building.getHitable().maxHp} hp");

// Picking up removes the turret from the scene and puts the Turret item, plus any loaded ammo,
// back into the inventory.
building.destroy();
Console.WriteLine($"Picked up: turret gone {turret == null}, inventory {Inventory()}");
