/*
 * The avatars of the game: the tutorial opponent's, the default one every player owns and the
 * purchasable ones. AvatarManager numbers them (1, 2, then 3 on in list order).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct AvatarInfo
{
    public int Id;
    public string Name;
    public Sprite Image;
    public int Price;
}

public class AvatarsStore : ScriptableObject
{
    public AvatarInfo LevRomanovAvatar;
    public AvatarInfo DefaultAvatar;
    public List<AvatarInfo> PurchasableAvatars;

    /// <summary>
    /// An unknown name gives the default avatar.
    /// </summary>
    public AvatarInfo GetAvatarByName(string name)
    {
        return Find(a => a.Name == name);
    }

    /// <summary>
    /// An unknown id gives the default avatar.
    /// </summary>
    public AvatarInfo GetAvatarById(int id)
    {
        return Find(a => a.Id == id);
    }

    public AvatarInfo GetRandomAvatar()
    {
        return PurchasableAvatars[UnityEngine.Random.Range(0, PurchasableAvatars.Count)];
    }

    private AvatarInfo Find(Predicate<AvatarInfo> match)
    {
        if (match(LevRomanovAvatar))
        {
            return LevRomanovAvatar;
        }
        int index = PurchasableAvatars.FindIndex(match);
        return index < 0 ? DefaultAvatar : PurchasableAvatars[index];
    }
}
