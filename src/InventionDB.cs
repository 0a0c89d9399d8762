using System.Collections.Generic;

// Invention table data of one invention
public class InventionDB
{
    public Dictionary<int, InventionLvDB> Value = new Dictionary<int, InventionLvDB>();
}
