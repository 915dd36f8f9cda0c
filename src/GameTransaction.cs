/*
 * Gathers changes to the player's account into one batch and commits them with a single
 * GameAccount.UpdateProperties call. The batch can hold blood and token deltas, item lock states,
 * item level deltas, objective and mission completion, and raw property paths. Execute first
 * settles any price: real money goes through IAPManager, ad prices through AdManager, and other
 * prices are checked against GameData.CanAfford. sendTransaction then builds parallel path and
 * value lists, and building them already applies level and objective changes locally. On success
 * applyTransaction finishes the local update; on failure cancelTransaction rolls back what was
 * applied and the cost is added back to local blood and tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameTransaction
{    
    /// <summary>
    /// Write-only. When it is true, a successful transaction resets the RunningGameState.
    /// </summary>
    private bool resetGameState = false;
    
    public bool ResetGameState
    {
        set
        {
            this.resetGameState = value;
        }
    }
    
    /// <summary>
    /// A null price makes the transaction free, so it goes straight to sendTransaction.
    /// </summary>
    private Price? price;
    
    /// <summary>
    /// These deltas add up across calls. For example, BloodAdjustment(5) followed by
    /// BloodAdjustment(-2) sends a net change of 3.
    /// </summary>
    private int bloodAdjustment = 0;
    private int tokenAdjustment = 0;

    /// <summary>
    /// Each of these dictionaries is created on first use, so a category that is never set stays
    /// null and is skipped.
    /// </summary>
    private Dictionary<string, bool> lockStatus;
    
    private Dictionary<string, int> levelAdjustment;
    
    private Dictionary<string, bool> objectiveCompleteStatus;
    
    private Dictionary<int, bool> missionCompleteStatus;
    
    private Dictionary<string, int> customProperties;
    
    public GameTransaction(Price? price = null)
    {
        this.price = price;
    }
    
    public void BloodAdjustment(int blood)
    {
        this.bloodAdjustment += blood;
    }
    
    public void TokenAdjustment(int tokens)
    {
        this.tokenAdjustment += tokens;
    }
    
    /// <summary>
    /// Calling it again for the same item replaces the earlier value, so the last call wins.
    /// </summary>
    public void SetLockStatus(string itemId, bool locked)
    {
        if (this.lockStatus == null)
        {
            this.lockStatus = new Dictionary<string, bool>();
        }
        
        if (this.lockStatus.ContainsKey(itemId))
        {
            this.lockStatus[itemId] = locked;
        }
        else
        {
            this.lockStatus.Add(itemId, locked);
        }
    }
    
    /// <summary>
    /// Deltas for the same item add up, so +1 then +2 gives 3. The total is clamped to the item's
    /// level range only when the transaction is prepared.
    /// </summary>
    public void AdjustLevel(string itemId, int amount)
    {
        if (this.levelAdjustment == null)
        {
            this.levelAdjustment = new Dictionary<string, int>();
        }
        
        if (this.levelAdjustment.ContainsKey(itemId))
        {
            this.levelAdjustment[itemId] += amount;
        }
        else
        {
            this.levelAdjustment.Add(itemId, amount);
        }
    }
        
    public void ObjectiveCompleteStatus(int mission, int objective, bool complete)
    {
        if (this.objectiveCompleteStatus == null)
        {
            this.objectiveCompleteStatus = new Dictionary<string, bool>();
        }
        
        // The key holds the 1-based mission and objective numbers, so (2, 3) gives "2.3". It is
        // split and parsed back into numbers when the transaction is prepared, cancelled or
        // applied.
        string key = string.Format("{0}.{1}", mission, objective);
        if (this.objectiveCompleteStatus.ContainsKey(key))
        {
            this.objectiveCompleteStatus[key] = complete;
        }
        else
        {
            this.objectiveCompleteStatus.Add(key, complete);
        }
    }
    
    public void MissionCompleteStatus(int mission, bool complete)
    {
        if (this.missionCompleteStatus == null)
        {
            this.missionCompleteStatus = new Dictionary<int, bool>();
        }
        
        if (this.missionCompleteStatus.ContainsKey(mission))
        {
            this.missionCompleteStatus[mission] = complete;
        }
        else
        {
            this.missionCompleteStatus.Add(mission, complete);
        }
    }
    
    /// <summary>
    /// The path is sent to the server exactly as given and is never applied locally by this class.
    /// Setting it again replaces the earlier value.
    /// </summary>
    public void AddCustomProperty(string path, int value)
    {
        if (this.customProperties == null)
        {
            this.customProperties = new Dictionary<string, int>();
        }
        
        if (this.customProperties.ContainsKey(path))
        {
            this.customProperties[path] = value;
        }
        else
        {
            this.customProperties.Add(path, value);
        }
    }
            
    /// <summary>
    /// For Money prices durable is always sent as true; for every other case the caller's value is
    /// passed on. Only the currency branch passes a cost to sendTransaction, and paid or ad prices
    /// send 0 and 0. The callback may be null.
    /// </summary>
    public void Execute(bool durable, Action<bool> callback)
    {
        if (price.HasValue)
        {
            Price p = price.Value;
            
            switch (p.Type)
            {
                case PriceType.Money:
                {
                    IAPManager.Instance.Purchase(p.Id, (success) => {
                        if (success)
                        {
                            this.sendTransaction(0, 0, true, callback);
                        }
                        else
                        {
                            if (callback != null) callback(false);
                        }
                    });                                    
                    break;
                }
                case PriceType.PaymentAd:
                {
                    AdManager.PurchaseWithAd(p.Id, (success) => {
                        if (success)
                        {
                            this.sendTransaction(0, 0, durable, callback);
                        }
                        else
                        {
                            if (callback != null) callback(false);
                        }
                    });                                        
                    break;
                }
                case PriceType.SampleAd:
                {
                    AdManager.SampleWithAd(p.Id, (success) => {
                        if (success)
                        {
                            this.sendTransaction(0, 0, durable, callback);
                        }
                        else
                        {
                            if (callback != null) callback(false);
                        }
                    });                                        
                    break;
                }
                default:
                {
                    int bloodRequired, tokenRequired;
                    
                    if (!GameData.CanAfford(p, out bloodRequired, out tokenRequired))
                    {
                        // Blood is checked first, so when both currencies are short only the blood
                        // window opens. For example, needing 100 blood with 60 in hand asks for 40
                        // more.
                        if (bloodRequired > 0)
                        {
                            CurrencyWindow.ShowBlood(bloodRequired - GameData.Blood);
                        }
                        else if (tokenRequired > 0)
                        {
                            CurrencyWindow.ShowTokens(tokenRequired - GameData.Tokens);
                        }
                        
                        if (callback != null) callback(false);
                    }
                    else
                    {
                        sendTransaction(bloodRequired, tokenRequired, durable, callback); 
                    }                   
                    break;
                }
            }             
        }
        else
        {
            sendTransaction(0, 0, durable, callback);           
        }
    }
    
    /// <summary>
    /// The transaction is built before the server answers, and building it already changes levels
    /// and objectives locally. On success the server's blood and token totals replace the local
    /// ones.
    /// </summary>
    private void sendTransaction(int bloodCost, int tokenCost, bool durable, Action<bool> callback)
    {        
        var paths = new List<string>();
        var values = new List<int>();
               
        this.prepareTransaction(ref paths, ref values);
                
        // Request attempt
        GameAccount.UpdateProperties(paths, values, bloodCost, tokenCost, durable, (success, blood, tokens) =>
        {
            if (success)
            {
                // Server has the new values so update our own
                GameData.Blood = blood;
                GameData.Tokens = tokens;
                applyTransaction();
            }
            else
            {
                // The cost is added back locally, and then the early local changes are undone.
                GameData.Blood += bloodCost;
                GameData.Tokens += tokenCost;
                cancelTransaction();
            }
            
            if (callback != null) callback(success);
        });
    }
    
    /// <summary>
    /// Builds the parallel paths and values lists, only for values that differ from the current
    /// local state. Lock states are only sent here and change locally in applyTransaction.
    /// </summary>
    private void prepareTransaction(ref List<string> paths, ref List<int> values)
    {
        if (lockStatus != null)
        {
            var keys = lockStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {                
                string itemId = keys[i];
                bool locked = lockStatus[itemId];
                Item item = GameData.GetItem(itemId);
                if (item.Locked != locked)
                {
                    paths.Add(string.Format("itemStates.{0}.Locked", itemId));
                    values.Add(locked ? 1 : 0);
                }
            }
        }
        
        if (levelAdjustment != null)
        {
            var keys = levelAdjustment.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                string itemId = keys[i];
                int delta = levelAdjustment[itemId];   
                Item item = GameData.GetItem(itemId);
                int currentLevel = item.CurrentLevel;
                int newLevel = currentLevel + delta;
                
                // For example, CurrentLevel 3, TotalLevels 4 and a delta of +3 gives 6, which is
                // clamped to 4, so the stored delta becomes 1.
                newLevel = Mathf.Min(newLevel, item.TotalLevels);
                newLevel = Mathf.Max(0, newLevel);
                // Kept as the change actually applied, which cancelTransaction undoes.
                levelAdjustment[itemId] = newLevel - currentLevel;
                
                if (item.CurrentLevel != newLevel)
                {
                    // Items whose id starts with "TR_" change level locally but are never sent to
                    // the server.
                    if (!item.Id.StartsWith("TR_"))
                    {
                        paths.Add(string.Format("itemStates.{0}.CurrentLevel", itemId));
                        values.Add(newLevel);
                    }
                    item.CurrentLevel = newLevel;
					item.NotifyChange();
                }
            }
        }
        
        if (objectiveCompleteStatus != null)
        {
            var keys = objectiveCompleteStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                string objectiveKey = keys[i];
                bool objectiveComplete = objectiveCompleteStatus[objectiveKey];
                
                var parts = objectiveKey.Split('.');
                int mission = int.Parse(parts[0]);
                int objective = int.Parse(parts[1]);
                
                // Mission and objective numbers are 1-based, so 1 is subtracted to index the
                // mission sets and missions.
                var set = MissionManager.GetMissionSet(mission-1);
                var m = set.Missions[objective-1];
                if (m.Accomplished != objectiveComplete)
                {
                    AnalyticsManager.LogObjectiveComplete(mission, objective);
                                        
                    // The objective is marked accomplished locally before the server replies. Its
                    // path embeds the whole key, so "2.3" gives "missionStates.M2.3.Accomplished".
                    m.SetAccomplished(objectiveComplete);
                    paths.Add(string.Format("missionStates.M{0}.Accomplished", objectiveKey));
                    values.Add(objectiveComplete ? 1 : 0);
                }
                else
                {
                    // Unchanged, so cancelTransaction leaves it as it is.
                    objectiveCompleteStatus.Remove(objectiveKey);
                }
            }
        }
        
        if (missionCompleteStatus != null)
        {
            var keys = missionCompleteStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                int mission = keys[i];
                bool missionComplete = missionCompleteStatus[mission];
                
                // Reward flags are only sent here; the local RewardCollected changes in
                // applyTransaction.
                var set = MissionManager.GetMissionSet(mission-1);
                if (set.RewardCollected != missionComplete)
                {
                    AnalyticsManager.LogMissionComplete(mission);
                    
                    paths.Add(string.Format("missionStates.M{0}.RewardCollected", mission));
                    values.Add(missionComplete ? 1 : 0);
                }
            }           
        }

        if (customProperties != null)
        {
            var keys = customProperties.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                paths.Add(keys[i]);
                values.Add(customProperties[keys[i]]);
            }
        }
        
        // An absolute total is sent, not the delta. For example, Blood 200 with an adjustment of
        // -50 sends 150.
        if (bloodAdjustment != 0)
        {
            paths.Add ("blood");
            values.Add (GameData.Blood + bloodAdjustment);
        }
        if (tokenAdjustment != 0)
        {
            paths.Add ("tokens");
            values.Add (GameData.Tokens + tokenAdjustment);
        }
    }
        
    /// <summary>
    /// Undoes only what prepareTransaction applied locally, which is objective states and item
    /// levels. Lock states and reward flags were never changed locally, so they are left alone.
    /// </summary>
    private void cancelTransaction ()
    {
        var itemsToUpdate = new List<Item>();
        
        if (objectiveCompleteStatus != null)
        {
            var keys = objectiveCompleteStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                string objectiveKey = keys[i];
                bool objectiveComplete = objectiveCompleteStatus [objectiveKey];
                
                var parts = objectiveKey.Split ('.');
                int mission = int.Parse (parts [0]);
                int objective = int.Parse (parts [1]);
                
                var set = MissionManager.GetMissionSet (mission - 1);
                Mission m = set.Missions [objective - 1];
                // prepareTransaction kept only the objectives whose state it flipped, so the
                // opposite value is the state they had before.
                if (m.Accomplished != !objectiveComplete)
                {
                    m.SetAccomplished (!objectiveComplete);
                }
            }
        }

        if (levelAdjustment != null)
        {
            var keys = levelAdjustment.Keys.ToArray ();
            for (int i = 0; i < keys.Length; i++)
            {
                string itemId = keys [i];
                int change = levelAdjustment [itemId];
                Item item = GameData.GetItem (itemId);
                int currentLevel = item.CurrentLevel;
                // The delta that prepareTransaction applied is subtracted from the current level
                // and then clamped to the same 0..TotalLevels bounds.
                int originalLevel = currentLevel - change;
                
                originalLevel = Mathf.Min(originalLevel, item.TotalLevels);
                originalLevel = Mathf.Max(0, originalLevel);
                
                if (item.CurrentLevel != originalLevel)
                {
                    item.CurrentLevel = originalLevel;
                    if (!itemsToUpdate.Contains (item))
                    {
                        itemsToUpdate.Add (item);
                    }
                }
            }
        }
                
        // Each changed item is notified once, after all of its levels are restored.
        for (int i = 0; i < itemsToUpdate.Count; i++)
        {
            itemsToUpdate[i].NotifyChange();
        }
    }
    
    /// <summary>
    /// Runs only after the server accepts the batch. Objective states were already set in
    /// prepareTransaction, so that loop normally changes nothing.
    /// </summary>
    private void applyTransaction()
    {
        var itemsToUpdate = new List<Item>();
        
        bool updateMissionRewards = false;        
        
        if (lockStatus != null)
        {
            var keys = lockStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {                
                string itemId = keys[i];
                bool locked = lockStatus[itemId];
                Item item = GameData.GetItem(itemId);
                if (item.Locked != locked)
                {
                    item.Locked = locked;
                    if (!itemsToUpdate.Contains(item))
                    {
                        itemsToUpdate.Add(item);
                    }
                }
            }
        }

        if (objectiveCompleteStatus != null)
        {
            var keys = objectiveCompleteStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                string objectiveKey = keys[i];
                bool objectiveComplete = objectiveCompleteStatus[objectiveKey];
                
                var parts = objectiveKey.Split('.');
                int mission = int.Parse(parts[0]);
                int objective = int.Parse(parts[1]);

                var set = MissionManager.GetMissionSet(mission-1);
                var m = set.Missions[objective-1];
                if (m.Accomplished != objectiveComplete)
                {
                    m.SetAccomplished(objectiveComplete);
                }
            }
        }

        if (missionCompleteStatus != null)
        {
            var keys = missionCompleteStatus.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                int mission = keys[i];
                bool missionComplete = missionCompleteStatus[mission];
                
                var set = MissionManager.GetMissionSet(mission-1);
                if (set.RewardCollected != missionComplete)
                {
                    set.RewardCollected = missionComplete;
                    updateMissionRewards = true;
                }
            }
        }
        
        for (int i = 0; i < itemsToUpdate.Count; i++)
        {
            itemsToUpdate[i].NotifyChange();
        }
        
        if (resetGameState)
        {
            // Needs a RunningGameState in the scene whenever ResetGameState was set.
            UnityEngine.Object.FindObjectOfType<RunningGameState>().Reset();
        }
        
        // Weapons and missions are processed again after every successful commit. The current
        // mission is activated again only if a reward flag actually changed.
        GameData.ProcessWeapons();
        MissionManager.Process();
        if (updateMissionRewards)
        {
            MissionManager.ActivateCurrentMission();
        }
    }
}
