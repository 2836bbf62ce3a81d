/*
 * Plain holder of one player's profile fields, all set by the constructor.
 */
using UnityEngine;

public class BFPlayerInfo
{
    public string openId;
    public string nickName;
    public Gender_E gender;
    public string province;
    public string city;
    public int colorId;
    public int honorId;

    public BFPlayerInfo(string openId, string nickName, Gender_E gender, string province, string city, int matId, int honorId)
    {
        this.openId = openId;
        this.nickName = nickName;
        this.gender = gender;
        this.province = province;
        this.city = city;
        // The matId argument is stored as colorId.
        this.colorId = matId;
        this.honorId = honorId;
    }
}
