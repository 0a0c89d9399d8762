// Stand-in for the game's Facebook app-events wrapper: an App field only; sends nothing.
using UnityEngine;

public class FBAppEventManager : MonoBehaviour
{
}
