/*
 * Groups the five religion stats as plain serializable fields. Add sums another instance into this
 * one field by field, which is how tree items collect their bonuses, and ToString labels each
 * value.
 */
using System;

[Serializable]
public class ReligionData
{
    #region Fields
    public float strength;

    public float knowledge;
    public float tribute;

    public float happiness;
    public float publicity;
    #endregion

     #region Public
    public void Add(ReligionData _data)
    {
        strength        += _data.strength;
        knowledge       += _data.knowledge;
        tribute         += _data.tribute;
        happiness       += _data.happiness;
        publicity       += _data.publicity;
    }
    #endregion
     #region Overrides
    public override string ToString()
    {
        return " [Strength] " + strength + " [Knowledge] "
            + knowledge + " [Tribute] " + tribute + " [Happiness] " +
            happiness + " [Publicity] " + publicity;
    }
    #endregion
}
