/*
 * Static catalog of avatars, each an ID and a localization key, with lookup by ID and wrap-around
 * stepping for a picker. The list order, not ID order, defines next and previous.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarDatas
{
    public int ID;
    public string description;
    static public List<AvatarDatas> datas;

    public AvatarDatas() { }

    public AvatarDatas(int id, string desc)
    {
        ID = id;
        description = desc;
    }

    static AvatarDatas()
    {
        // Insertion order is the browsing order: 0, 1, 3, 8, 6, 5, 2, 7, 4, 9, 10, 11.
        List<AvatarDatas> list = new List<AvatarDatas>();
        list.Add(new AvatarDatas(0, "AVATAR_desc_0"));
        list.Add(new AvatarDatas(1, "AVATAR_desc_1"));
        list.Add(new AvatarDatas(3, "AVATAR_desc_3"));
        list.Add(new AvatarDatas(8, "AVATAR_desc_8"));
        list.Add(new AvatarDatas(6, "AVATAR_desc_6"));
        list.Add(new AvatarDatas(5, "AVATAR_desc_5"));
        list.Add(new AvatarDatas(2, "AVATAR_desc_2"));
        list.Add(new AvatarDatas(7, "AVATAR_desc_7"));
        list.Add(new AvatarDatas(4, "AVATAR_desc_4"));
        list.Add(new AvatarDatas(9, "AVATAR_desc_9"));
        list.Add(new AvatarDatas(10, "AVATAR_desc_10"));
        list.Add(new AvatarDatas(11, "AVATAR_desc_11"));
        datas = list;
    }

    public string Description
    {
        get { return Localization.Localize(description); }
    }

    /// <summary>
    /// Linear search that returns null for an ID not in the list.
    /// </summary>
    static public AvatarDatas GetAvatar(int id)
    {
        for (int n = 0; n < datas.Count; n++)
        {
            if (datas[n].ID == id)
            {
                return datas[n];
            }
        }
        return null;
    }

    /// <summary>
    /// The loop stops one short of the end, so the last entry (ID 11) and any unknown ID both fall
    /// through to datas[0]. Example: GetNextAvatar(3) returns ID 8.
    /// </summary>
    static public AvatarDatas GetNextAvatar(int actualID)
    {
        for (int n = 0; n < datas.Count-1; n++)
        {
            if (datas[n].ID == actualID)
            {
                return datas[n + 1];
            }
        }
        return datas[0];
    }

    /// <summary>
    /// The loop starts at 1, so the first entry (ID 0) and unknown IDs wrap to the last entry, ID
    /// 11. Example: GetPrevAvatar(8) returns ID 3.
    /// </summary>
    static public AvatarDatas GetPrevAvatar(int actualID)
    {
        for (int n = 1; n < datas.Count; n++)
        {
            if (datas[n].ID == actualID)
            {
                return datas[n - 1];
            }
        }
        return datas[datas.Count - 1];
    }
}
