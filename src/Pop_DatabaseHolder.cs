/*
 * Lazily finds the scene's Pop_DatabaseHolder on the first Inst() call and caches it; returns null
 * while none exists.
 */
using UnityEngine;

public class Pop_DatabaseHolder : MonoBehaviour {
    [SerializeField]
    public Pop_Buyables buyablesDatabase;

    private static Pop_DatabaseHolder instance;

    public static Pop_DatabaseHolder Inst() {
        if (instance == null) {
            instance = FindObjectOfType<Pop_DatabaseHolder>();
        }

        return instance;
    }


}
