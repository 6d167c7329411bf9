/*
 * Serializable season holding a count and its array of missions.
 */
using System;

[Serializable]
public class DataSeason
{
    public int count;
    public DataMission[] missions;
}
