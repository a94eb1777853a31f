/*
 * Holds a value and a flag for showing it, set per object.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusObjectValue : MonoBehaviour
{
    public float Value;
    public bool displayValue;
}
