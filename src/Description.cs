/*
 * A serializable record pairing an ID with title and text keys.
 */
using System;

[Serializable]
public class Description
{
    public string ID;
    public string TitleKey;
    public string TextKey;
}
