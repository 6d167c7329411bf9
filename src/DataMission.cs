/*
 * Serializable mission holding a count and its array of levels.
 */
using System;

[Serializable]
public class DataMission
{
    public int count;
    public DataLevel[] levels;
}
