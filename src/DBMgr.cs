using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the game's sprites by ID. The art is not here: each sprite is a blank placeholder
/// named after its ID.
/// </summary>
public class DBMgr : SingletonMonoBehaviour<DBMgr>
{
    public Sprite emptySpr = new Sprite("empty");

    private Dictionary<int, Sprite> assetSprs = new Dictionary<int, Sprite>();
    private Dictionary<int, Sprite[]> charSprs = new Dictionary<int, Sprite[]>();

    public Sprite getAssetSpr(int sprID)
    {
        if (!assetSprs.ContainsKey(sprID))
        {
            assetSprs[sprID] = new Sprite("spr" + sprID);
        }
        return assetSprs[sprID];
    }

    // Element 0 is the standing image and element 1 the icon.
    public Sprite[] getCharSprArray(int charID)
    {
        if (!charSprs.ContainsKey(charID))
        {
            charSprs[charID] = new Sprite[] { new Sprite("char" + charID), new Sprite("charIcon" + charID) };
        }
        return charSprs[charID];
    }
}
