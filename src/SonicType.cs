/*
 * Kinds of sonic pulse: only Attack damages enemies, and only Sense triggers flashing.
 */
using UnityEngine;

public enum SonicType
{
    Sense,
    Attack
}
