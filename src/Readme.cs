using UnityEngine;

// The example in the docs on how to create Readme.asset:
// https://docs.unity3d.com/Packages/com.unity.template-2d-mobile@4.2/manual/index.html



// The official Unity Readme file
public class Readme : ScriptableObject
{
    /// <summary>
    /// Serializable so sections are saved in the asset and edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }

    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;
}
