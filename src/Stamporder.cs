/*
 * Lists stamp names in a fixed order in one static array that other scripts read. The component
 * holds no logic of its own.
 */
using UnityEngine;

public class Stamporder : MonoBehaviour {
    // either list the order of the stamps
    public static string[] sortedStamps = new string[]{
    
        "combs_2",
        "brushes_1",
        "face powders_1",
        
        
        "necklaces_1",
        "necklaces_2",
        "necklaces_3",
        "necklaces_4",
        
        
        "earrings_1",
        "earrings_2",
        "earrings_3",
        "earrings_4",

    };
    
}
