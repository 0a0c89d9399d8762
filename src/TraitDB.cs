using System.Collections.Generic;

// Trait table data of one trait
public class TraitDB
{
    public List<float> LevelFactor = new List<float>();
    public int PickChance;
}
