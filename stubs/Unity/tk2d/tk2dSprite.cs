// Stand-in for 2D Toolkit's tk2dSprite and tk2dSpriteCollectionData: a sprite holds its collection and sprite id/name.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    /// <summary>The collection's sprite names; a sprite's id is its index here.</summary>
    public List<string> spriteNames = new List<string>();

    public bool IsValidSpriteId(int id) { return id >= 0 && id < spriteNames.Count; }
}

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public string spriteName;
    public Color color = Color.white;

    public void SetSprite(tk2dSpriteCollectionData collection, int id)
    {
        Collection = collection;
        spriteId = id;
        spriteName = collection.IsValidSpriteId(id) ? collection.spriteNames[id] : id.ToString();
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        Collection = collection;
        SetSprite(name);
    }

    public void SetSprite(string name)
    {
        spriteName = name;
        spriteId = Collection.spriteNames.IndexOf(name);
    }
}
