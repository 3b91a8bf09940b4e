/*
 * Defines the craftable Turret Ammo item: 2 Iron bars make 5 rounds, stacking to 1000, under the
 * Equipment tab of the building crafting list. Its sprite comes from ModLoader.assetBundle, so it
 * must be created after the bundle loads.
 */
using BepInEx;
using SuperMuckApi;
using UnityEngine;

namespace MuckTurrets
{
    public class TurretAmmoItem: ModdedItem
    {
        public TurretAmmoItem()
        {
            name = "Turret Ammo";
            description = "Does a lot of damage.";
            sprite = ModLoader.assetBundle.LoadAsset<Sprite>("TurretAmmo");
            AddRequirement(new ModdedCraftRequirement("Iron bar", 2));
            craftable = true;
            craftAmount = 5;
            max = 1000;
            unlockWithFirstRequirementOnly = true;
            craftingType = CraftingType.building;
            tab = (int)CraftingTab.Equipment;
        }
    }
}
