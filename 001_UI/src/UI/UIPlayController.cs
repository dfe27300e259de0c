/*
 * Drives the in-play HUD. Show waits until the game scene has a player, then binds the player's
 * and the game data's reactive properties to the view. Item buttons come back through
 * OnButtonItemClicked, which maps an item id to a player action. The item is removed from the game
 * data only when that action reports success.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
    public class UIPlayController : UIController<UIPlayView>
    {

        private PCharacter player;
        private GameSceneData gameData;
        private bool cacheRtn;

        protected override IEnumerator Show()
        {
            gameData = GameSceneData.Instance;
            player = gameData.player;

            // Polls once per frame. If no player ever appears, the coroutine never reaches
            // view.Show.
            while (player == null)
            {
                yield return null;
                player = gameData.player;
            }

            view.Show(new UIPlayView.Model
            {
                nowEnProperty = player.currentHPProperty,
                nowQuickProperty = player.currentDashDurrationProperty,
                enMaxProperty = player.maxHPProperty,
                nowTakoProperty = player.currentSpeedProperty,
                takoMaxProperty = player.maxSpeedProperty,
                nowCoinProperty = gameData.coinProperty,
                nowTimeProperty = gameData.gameTimeProperty,
                nowMgmProperty = player.mgmProperty,
                quickMax = MySetting.MaxDashDuration,
                onButtonItemClicked = OnButtonItemClicked,
                itemCountProerty = gameData.itemCountProperty,
                itemIds = gameData.itemList,
                nowGearProperty = player.nowGearProperty,
                nowGearTypeProperty = player.gearTypeProperty,
                mghSpeedMax = player.sunaMaxSpeed,
                stratumProperty = player.nowTerrainProperty,
                goalPositionX = gameData.goalPositionX,
                nowTakometerProperty = player.tacoMeterNormalizedProperty,
            });

            yield break;
        }



        void OnGUI()
        {
        }

        /// <summary>
        /// The second argument is ignored. Nothing happens at all while the player is thundered.
        /// </summary>
        private void OnButtonItemClicked(int id, int unused)
        {

            if (player.isThundered)
            {
                return;
            }

            // Reset on every click so that a true left over from an earlier call cannot remove an
            // item.
            cacheRtn = false;
            switch (id)
            {
                case 0:
                    cacheRtn = player.Thunder();
                    break;
                case 1:
                    cacheRtn = player.Shoot();
                    break;
                case 2:
                    // A dash already in progress counts as failure, so the item is kept.
                    if (player.isDash)
                    {
                        cacheRtn = false;
                    }
                    else
                    {
                        cacheRtn = player.Dash(MySetting.MaxDashDuration);
                    }
                    break;
                case 3:
                    cacheRtn = player.UseNet();
                    break;
                // Id 4, and any id not listed, leave cacheRtn false, so no item is removed.
                case 4:
                    break;
                case 5:
                    cacheRtn = player.Giant();
                    break;
            }

            if (cacheRtn)
            {
                gameData.RemoveItem(id);
            }
        }

    }
}
