using UnityEngine;

public class AdManager : MonoBehaviour
{
    // Counted up by GameController.SetGameover.
    public static int gameoverCounter = 0;
}
