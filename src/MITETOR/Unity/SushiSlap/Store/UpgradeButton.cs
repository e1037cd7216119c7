/*
 * Spends one golden sushi to raise the rank of the ability that the Manager currently has
 * selected. The purchase goes through only when the Manager is not already upgrading, the saved
 * game holds at least one golden sushi, and the ability's rank is below 5.
 */
using System;
using UnityEngine;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;


namespace MITETOR.Unity.SushiSlap.Store
{
    public class UpgradeButton : TouchInteractable
    {
        [SerializeField] protected AudioSource audio = null;
        private Manager _manager;
        private Manager manager
        {
            get
            {
                if (this._manager == null)
                {
                    this._manager = GameObject.FindObjectOfType<Manager>();
                }
                return this._manager;
            }
        }
        public override void RegisterTouch(int fingerId)
        {
            AbilityType type = this.manager.currentPowerupSelection;
            // Rank 5 is the cap: at rank 4 one more upgrade is allowed, while at rank 5 the tap
            // only gets the base press effect.
            if (!manager.upgrading && GamePersistenceUtil.currentGameData.goldenSushiCount > 0 && PowerupData.instance.GetRank(type) < 5)
            { 
                if(this.audio != null)
                {
                    this.audio.Play();
                }
                GamePersistenceUtil.currentGameData.goldenSushiCount--;
                // The sushi is spent before the save, so the saved data already holds the new
                // count; if the save fails, the error is logged and rethrown, and UpgradeSelection
                // is never reached.
                try
                {
                    GamePersistenceUtil.SaveGame();
                }catch(Exception ex)
                {
                    Devlog.Append("Error encountered when upgrading an ability...");
                    Devlog.Append(ex.Message);
                    throw ex;
                }
                manager.UpgradeSelection();
            }
            base.RegisterTouch(fingerId);
        }
    }
}
