/*
 * Plain value type pairing a level number with its xpRequired, coinBonus and gemBonus.
 */
using UnityEngine;

public struct Level
{
    public int level;
    public int xpRequired;
    public int coinBonus;
    public int gemBonus;
}
