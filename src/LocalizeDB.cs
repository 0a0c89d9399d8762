using System.Collections.Generic;

// Localize table row
public class LocalizeDB
{
    public Dictionary<eLang, string> Word = new Dictionary<eLang, string>();
}
