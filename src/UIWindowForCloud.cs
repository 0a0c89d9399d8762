using UnityEngine;
using UnityEngine.UI;

// Chooser between the cloud save and the local save (App.SelectDataWindow).
public class UIWindowForCloud : MonoBehaviour
{
    public Text ServerInfo;
    public Text ServerGold;
    public Text ServerCandy;
    public Text LocalInfo;
    public Text LocalGold;
    public Text LocalCandy;
    public Button SelectServer;
    public Button SelectLocal;
}
