// Stand-in for the game's game-service (sign-in) wrapper: never connected.
using UnityEngine;

public class GameServiceManager : MonoBehaviour
{
    public bool IsConnected => false;
}
