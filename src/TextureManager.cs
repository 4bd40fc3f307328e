/*
 * Caches textures loaded from Resources by path so repeated requests return the same loaded
 * instance. The dictionary is created in Start, so getTexture must only be called after this
 * component has started.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureManager : MonoBehaviour
{
    private Dictionary<string, Texture> _textures;

    // Use this for initialization
    void Start ()
    {
        _textures = new Dictionary<string, Texture>();
    }

    public Texture getTexture(string fullPathName)
    {
        if(!_textures.ContainsKey(fullPathName))
        {
            Texture tempTexture = Resources.Load<Texture>(fullPathName);
            // A failed load is not cached, so the same bad path is retried and logged on every
            // call.
            if(tempTexture == null)
            {
                Debug.Log("Error : cannot load Texture '"+fullPathName+"'");
                return null;
            }        
            _textures.Add(fullPathName,tempTexture);
        }

        return _textures[fullPathName];
    }

}
