// Stand-in for the game's Android permission helper: an App field only; asks for nothing.
using UnityEngine;

public class AndroidPermssionManager : MonoBehaviour
{
}
