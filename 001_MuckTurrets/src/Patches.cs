/*
 * Harmony postfix on PlayerStatus.Update that loads turrets by hand. On a right-click whose ray
 * from the main camera hits, within 10 units, a collider with Turret in its name, and while the
 * selected hotbar item is named Turret Ammo, it empties the inventory cell that holds that very
 * item object. It then refreshes the hotbar and adds the stack's whole amount to the hit object's
 * TurretAI.Ammo.
 */
using HarmonyLib;
using UnityEngine;

namespace MuckTurrets
{
    [HarmonyPatch]
    public class Patches
    {
        [HarmonyPatch(typeof(PlayerStatus))]
        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        static void Update(PlayerStatus __instance)
        {
            if (Input.GetMouseButtonDown(1))
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 10f))
                {
                    if (hit.collider.name.Contains("Turret"))
                    {
                        if (Hotbar.Instance.currentItem == null)
                             return;

                        if (Hotbar.Instance.currentItem.name == "Turret Ammo")
                        {
                            int ammo = 0;
                            foreach (InventoryCell cell in InventoryUI.Instance.allCells)
                            {
                                // The cell is matched by reference, not by name, so only the
                                // selected stack moves; its amount is read before RemoveItem
                                // clears the cell.
                                if (cell.currentItem == Hotbar.Instance.currentItem)
                                {
                                    ammo = cell.currentItem.amount;
                                    cell.RemoveItem();
                                    Hotbar.Instance.UpdateHotbar();
                                    hit.collider.GetComponent<TurretAI>().Ammo += ammo;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
