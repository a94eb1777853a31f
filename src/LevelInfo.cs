/*
 * Pairs a lobby slot's button icon with the scene it loads.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfo
{
    public Texture Icon;
    public string sceneName;
}
