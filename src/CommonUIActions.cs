/*
 * Holds a UI button hook, ShowMoreGames, whose body is empty.
 */
using UnityEngine;

public class CommonUIActions : MonoBehaviour
{
    public void ShowMoreGames()
    {
    }
}
