/*
 * Gives every avatar a fixed numeric id at startup and serves avatar lists for the selection UI.
 * Awake numbers the two fixed avatars 1 and 2 and the purchasable ones from 3 in list order,
 * collecting their distinct prices along the way. The lookup methods then read the store and
 * GamePrefs.AvailableAvatars, whose ids count as available. GetAvatarLists combines the available
 * list with one list of not-yet-available avatars per positive price.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvatarManager : MonoBehaviour {

    public static AvatarManager Instance;
    public AvatarsStore AvatarsStore;
    private List<int> _purchasePrices;

    private void Awake() {
        Instance = this;
        this.AvatarsStore.LevRomanovAvatar.Id = 1;
        this.AvatarsStore.DefaultAvatar.Id = 2;
        _purchasePrices = new List<int>();
        for (int i = 0; i < this.AvatarsStore.PurchasableAvatars.Count; i++) {
            if (!_purchasePrices.Contains(this.AvatarsStore.PurchasableAvatars[i].Price)) {
                _purchasePrices.Add(this.AvatarsStore.PurchasableAvatars[i].Price);
            }
            // Each entry is replaced with a copy carrying the new id, so ids depend on list order;
            // prices 100, 50, 100, 0 give ids 3 to 6 and sorted prices 0, 50, 100.
            this.AvatarsStore.PurchasableAvatars[i] = new AvatarInfo { Id = i + 3, Name = this.AvatarsStore.PurchasableAvatars[i].Name, 
                Image = this.AvatarsStore.PurchasableAvatars[i].Image, Price = this.AvatarsStore.PurchasableAvatars[i].Price };
		}
        _purchasePrices.Sort();

    }

    public AvatarInfo GetAvatar(string name) {
		return this.AvatarsStore.GetAvatarByName(name);
    }

    public AvatarInfo GetAvatar(int id) {
        return this.AvatarsStore.GetAvatarById(id);
    }

    public AvatarInfo GetRandomAvatar() {
        return this.AvatarsStore.GetRandomAvatar();
    }

    /// <summary>
    /// Returns avatars with exactly this price; with onlyUnavailable, those whose id is in
    /// GamePrefs.AvailableAvatars are skipped.
    /// </summary>
    public List<AvatarInfo> GetPurchasableAvatars(int price, bool onlyUnavailable) {
        var filtered = new List<AvatarInfo>();
        var available = new HashSet<int>(GamePrefs.AvailableAvatars);
        for (int i = 0; i < this.AvatarsStore.PurchasableAvatars.Count; i++) {
            var ava = this.AvatarsStore.PurchasableAvatars[i];
            if (ava.Price == price) {
                if (onlyUnavailable && available.Contains(this.AvatarsStore.PurchasableAvatars[i].Id)) {
                    continue;
                }
                filtered.Add(this.AvatarsStore.PurchasableAvatars[i]);
            }    
        }
        return filtered;
    }

    public List<AvatarInfo> GetAvaliableAvatars() {
        // The default avatar always comes first and is always included, whether or not its id is
        // listed as available.
        var avatars = new List<AvatarInfo> { this.AvatarsStore.DefaultAvatar };

        var available = new HashSet<int>(GamePrefs.AvailableAvatars);

        for (int i = 0; i < this.AvatarsStore.PurchasableAvatars.Count; i++) {
            if (available.Contains(this.AvatarsStore.PurchasableAvatars[i].Id)) {
                avatars.Add(this.AvatarsStore.PurchasableAvatars[i]);
            }
        }

        return avatars;
    }

    public List<List<AvatarInfo>> GetAvatarLists() {
        var avatarLists = new List<List<AvatarInfo>>();
        avatarLists.Add(GetAvaliableAvatars());
        for (int i = 0; i < _purchasePrices.Count; i++) {
            // Price 0 gets no list of its own, and the sorted prices keep the lists in ascending
            // price order after the available list.
            if (_purchasePrices[i] > 0)
                avatarLists.Add(GetPurchasableAvatars(_purchasePrices[i], true));
        }
        return avatarLists;
    }

    /// <summary>
    /// Builds one SQL INSERT for the Avatar table from the ids assigned in Awake, so it needs Awake
    /// to have run. Two fixed rows come first, then one row per purchasable avatar, and the text is
    /// written to AvatarInsertSQL.txt under Application.dataPath.
    /// </summary>
    private void GenerateInsertRequest() {
        string script = string.Empty;
      
        script += "INSERT INTO \"Avatar\" (\"AvatarId\", \"Name\", \"Price\", \"IsPurchasable\") \nVALUES \n";

        script += string.Format("({0}, {1}, {2}, {3}), \n", 1, "'Лев Романов'", 0, false);
        script += string.Format("({0}, {1}, {2}, {3}), \n", 2, "'Незнакомец'", 0, true);
        AvatarInfo ai;
		for (int i = 0; i < AvatarsStore.PurchasableAvatars.Count; i++) {
            ai = AvatarsStore.PurchasableAvatars[i];
            script += string.Format("({0}, '{1}', {2}, {3}), \n", ai.Id, ai.Name, ai.Price, true);
        }
        script = script.TrimEnd(',', ' ', '\n') + ";\n";

        System.IO.File.WriteAllText(UnityEngine.Application.dataPath + "\\AvatarInsertSQL.txt", script);
    }
}
