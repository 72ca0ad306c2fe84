/*
 * On the first player spawn after the start screen loads, rewrites the crafting recipes of a fixed
 * set of weapons, trinkets and a shield so that one named ingredient becomes a named trophy with
 * set creation and per-level amounts. Postfix runs the swaps once, guarded by the static FirstInit
 * flag, and the FejdStartup.Awake postfix clears that flag so the next spawn after a return to the
 * start screen runs them again. ReplaceItem looks up the creature prefab in ZNetScene, then the
 * item, its recipe and the trophy in ObjectDB, and returns quietly if any is absent, so a recipe
 * changes only when all of them are loaded.
 */
using HarmonyLib;
using UnityEngine;

namespace WarfareFireAndIce
{
    public class MonstrumItemSwap
    {
        [HarmonyPatch(typeof(Player), nameof(Player.OnSpawned))]
        [HarmonyPriority(Priority.Last)]
        private static class Player_OnSpawned_Patch
        {
            /// <summary>
            /// Shared by Postfix, which sets it on the first run, and the nested FejdStartup patch,
            /// which clears it.
            /// </summary>
            public static bool FirstInit;
            
            /// <summary>
            /// Edits the recipe's Requirement objects in place, so the change holds in ObjectDB for
            /// later crafting; every requirement whose item is named itemIWantToReplace is changed,
            /// and if none matches nothing happens.
            /// </summary>
            private static void ReplaceItem(string monsterName, string itemName, string itemIWantToReplace,
                string itemIWillReplaceTo, int quantityForCreation, int quantityForUpgrade)
            {
                // The creature prefab is only a gate: the swap goes ahead only when ZNetScene
                // holds a prefab of that name, and the prefab is not used after this check.
                var monster = ZNetScene.instance.GetPrefab(monsterName);
                
                if (!monster)
                    return;
                
                GameObject item = ObjectDB.instance.GetItemPrefab(itemName);
                if (!item) return;
                
                // The recipe is found through the ItemData of the item's ItemDrop, so a weapon
                // with no recipe in ObjectDB is left alone.
                Recipe recipe = ObjectDB.instance.GetRecipe(item.GetComponent<ItemDrop>().m_itemData);
                if (!recipe) return;
                // A trophy that no loaded plugin holds leaves the recipe untouched as well.
                GameObject trophy = ObjectDB.instance.GetItemPrefab(itemIWillReplaceTo);
                if (!trophy) return;
                
                foreach (Piece.Requirement requirement in recipe.m_resources)
                {
                    // Matching is by prefab name on the requirement's item, not by reference.
                    if (requirement.m_resItem.name == itemIWantToReplace)
                    {
                        // The requirement now points at the trophy's ItemDrop, so crafting and
                        // upgrading consume the trophy instead.
                        requirement.m_resItem = trophy.GetComponent<ItemDrop>();
                        // m_amount is the count to craft and m_amountPerLevel the count for each
                        // upgrade; with 1,0 the trophy is needed only to craft, with 0,1 only to
                        // upgrade.
                        requirement.m_amount = quantityForCreation;
                        requirement.m_amountPerLevel = quantityForUpgrade;
                    }
                }
            }

            /// <summary>
            /// Last priority puts this postfix after other postfixes on Player.OnSpawned.
            /// </summary>
            [HarmonyPriority(Priority.Last)]
            private static void Postfix(Player __instance)
            {
                // Skips every later spawn in the same session, so recipes are not searched again
                // once their ingredients have been swapped.
                if (FirstInit) 
                    return;
                FirstInit = true;
                // The gate creature and the trophy need not belong to each other: here the gate is
                // AshenCrab_TW while the recipe gets TrophyAshenMinotaur_TW.
                ReplaceItem("AshenCrab_TW", "DualAxeKrom_TW", "AshenClaw_TW",
                    "TrophyAshenMinotaur_TW",1,1);
                ReplaceItem("AshenCrab_TW", "AxeSurtr_TW", "AshenFang_TW",
                    "TrophyAshenCrab_TW",1,1);
                ReplaceItem("ArcticSerpent_TW", "AxeNjord_TW", "FrozenClaw_TW",
                    "TrophyArcticSerpent_TW",1,1);
                ReplaceItem("ArcticMammoth_TW", "AtgeirNjord_TW", "FrozenClaw_TW",
                    "TrophyArcticMammoth_TW",1,1);
                ReplaceItem("AshenDimetrodon_TW", "AtgeirSurtr_TW", "AshenClaw_TW",
                    "TrophyAshenDimetrodon_TW",1,1);
                ReplaceItem("ArcticBear_TW", "BattleaxeNjord_TW", "FrozenFang_TW",
                    "TrophyArcticBear_TW", 1, 1);
                ReplaceItem("AshenMinotaur_TW", "BattleaxeSurtr_TW", "AshenFang_TW",
                    "TrophyAshenMinotaur_TW", 1, 1);
                ReplaceItem("ArcticGolem_TW", "BattlehammerNjord_TW", "ArcticSerpentScale_TW",
                    "TrophyArcticGolem_TW", 1, 1);
                ReplaceItem("AshenGolem_TW", "BattlehammerSurtr_TW", "AshenScale_TW",
                    "TrophyAshenGolem_TW", 1, 1);
                ReplaceItem("ArcticDrake_TW", "BowNjord_TW", "FrozenFang_TW",
                    "TrophyArcticDrake_TW", 1, 1);
                ReplaceItem("AshenDrake_TW", "BowSurtr_TW", "AshenFang_TW",
                    "TrophyAshenDrake_TW", 1, 1);
                ReplaceItem("ArcticDrake_TW", "GreatbowNjord_TW", "GlacierGland_TW",
                    "TrophyArcticDrake_TW", 1, 1);
                ReplaceItem("AshenDrake_TW", "GreatbowSurtr_TW", "LavaGland_TW",
                    "TrophyAshenDrake_TW", 1, 1);
                ReplaceItem("ArcticBear_TW", "CrossbowNjord_TW", "GlacierCrystal_TW",
                    "TrophyArcticBear_TW", 1, 1);
                ReplaceItem("AshenDrake_TW", "CrossbowSurtr_TW", "VolcanicCrystal_TW",
                    "TrophyAshenDrake_TW", 1, 1);
                ReplaceItem("JotunnBrute_TW", "ClaymoreNjord_TW", "FrozenFang_TW",
                    "TrophyJotunnBrute_TW", 1, 1);
                ReplaceItem("AshenDemon_TW", "ClaymoreSurtr_TW", "AshenFang_TW",
                    "TrophyAshenDemon_TW", 1, 1);
                ReplaceItem("JotunnCrusher_TW", "ClaymoreJotunn_TW", "GlacierCrystal_TW",
                    "TrophyJotunnCrusher_TW", 1, 1);
                // Here too the trophy comes from a creature other than the gate: ArcticFenring_TW
                // gates, and TrophyArcticGolem_TW replaces ArcticWolfPelt_TW.
                ReplaceItem("ArcticFenring_TW", "FistNjord_TW", "ArcticWolfPelt_TW",
                    "TrophyArcticGolem_TW",1,1);
                ReplaceItem("AshenWarg_TW", "FistSurtr_TW", "AshenFur_TW",
                    "TrophyAshenDemon_TW",1,1);
                ReplaceItem("ArcticWolf_TW", "KnifeNjord_TW", "FrozenClaw_TW",
                    "TrophyArcticWolf_TW",1,1);
                ReplaceItem("AshenImp_TW", "KnifeSurtr_TW", "AshenClaw_TW",
                    "TrophyAshenImp_TW",1,1);
                ReplaceItem("AshenGolem_TW", "DualHammerRageHatred_TW", "LavaGland_TW",
                    "TrophyAshenDimetrodon_TW",1,1);
                ReplaceItem("ArcticSerpent_TW", "MaceNjord_TW", "FrozenFang_TW",
                    "TrophyArcticSerpent_TW",1,1);
                ReplaceItem("AshenCrab_TW", "MaceSurtr_TW", "AshenFang_TW",
                    "TrophyAshenCrab_TW",1,1);
                ReplaceItem("ArcticCultist_TW", "SledgeNjord_TW", "FrozenClaw_TW",
                    "TrophyArcticCultist_TW",1,1);
                ReplaceItem("AshenDemon_TW", "SledgeSurtr_TW", "AshenClaw_TW",
                    "TrophyAshenDemon_TW",1,1);
                ReplaceItem("JotunnBrute_TW", "DualSpearSvigaFrekk_TW", "JotunnTooth_TW",
                    "TrophyJotunnBrute_TW", 1, 1);
                ReplaceItem("ArcticMammoth_TW", "SpearNjord_TW", "FrozenFang_TW",
                    "TrophyArcticMammoth_TW",1,1);
                ReplaceItem("AshenDimetrodon_TW", "SpearSurtr_TW", "AshenFang_TW",
                    "TrophyAshenDimetrodon_TW",1,1);
                ReplaceItem("ArcticGolem_TW", "DualSwordSkadi_TW", "GlacierGland_TW",
                    "TrophyArcticGolem_TW", 1, 1);
                ReplaceItem("ArcticBear_TW", "SwordNjord_TW", "ArcticSerpentScale_TW",
                    "TrophyArcticBear_TW",1,1);
                ReplaceItem("AshenMinotaur_TW", "SwordSurtr_TW", "AshenScale_TW",
                    "TrophyAshenMinotaur_TW",1,1);
                ReplaceItem("ArcticSerpent_TW", "ShieldArcticSerpentscale_TW", "ArcticWolfPelt_TW",
                    "TrophyArcticSerpent_TW",1,1);
                ReplaceItem("ArcticBear_TW", "LanceNjord_TW", "FrozenClaw_TW",
                    "TrophyArcticBear_TW",1,1);
                ReplaceItem("AshenDemon_TW", "LanceSurtr_TW", "AshenClaw_TW",
                    "TrophyAshenDemon_TW",1,1);
                ReplaceItem("ArcticSerpent_TW", "WarpikeNjord_TW", "ArcticSerpentScale_TW",
                    "TrophyArcticSerpent_TW",1,1);
                ReplaceItem("AshenScorpid_TW", "WarpikeSurtr_TW", "AshenClaw_TW",
                    "TrophyAshenScorpid_TW",1,1);
                ReplaceItem("JotunnCrusher_TW", "GlacierBlade_TW", "GlacierCrystal_TW", 
                    "TrophyJotunnCrusher_TW",1,1);
                ReplaceItem("AshenDimetrodon_TW", "VolcanicBlade_TW", "VolcanicStone_TW", 
                    "TrophyAshenDimetrodon_TW",1,1);
                // Needed only to craft: one trophy at creation, none per upgrade level.
                ReplaceItem("BossStormHerald_TW", "RingLoki_TW", "ArcticSerpentScale_TW", 
                    "TrophyStormHerald_TW",1,0);
                // DualHammerStormstrike_TW gets two calls with different old ingredients,
                // GlacierGland_TW here and LavaGland_TW below, so two separate requirements turn
                // into two trophies, each 0 to craft and 1 per level.
                ReplaceItem("BossStormHerald_TW", "DualHammerStormstrike_TW", "GlacierGland_TW", 
                    "TrophyStormHerald_TW",0,1);
                ReplaceItem("BossSythrak_TW", "DualHammerStormstrike_TW", "LavaGland_TW", 
                    "TrophySythrak_TW",0,1);
                ReplaceItem("BossSythrak_TW", "NecklaceTyr_TW", "PrimalFenrisHairBundle_TW", 
                    "TrophySythrak_TW",1,0);
                ReplaceItem("BossStormHerald_TW", "StaffStorm_TW", "JotunnTooth_TW", 
                    "TrophyStormHerald_TW",0,1);
            }
            
            /// <summary>
            /// Runs when the start screen's FejdStartup wakes, so leaving to the menu and spawning
            /// again repeats the recipe swaps.
            /// </summary>
            [HarmonyPatch(typeof(FejdStartup), nameof(FejdStartup.Awake))]
            private static class FejdStartup_Awake_Patch
            {
                private static void Postfix(FejdStartup __instance)
                {
                    FirstInit = false;
                }
            }
        }
    }
}
