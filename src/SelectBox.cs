/*
 * Switches GL to wireframe just before the attached camera renders.
 */
using UnityEngine;

public class SelectBox : MonoBehaviour
 {
    void OnPreRender() {
        GL.wireframe = true;
    }

}
