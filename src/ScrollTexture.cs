/*
 * Scrolls a texture on this object's material by adding scrollSpeed to its offset each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ScrollTexture : MonoBehaviour {
    [SerializeField] private Vector2 scrollSpeed;
    [SerializeField] private string textureName = "_MainTex";
    private Vector2 offset;
    private Renderer texRenderer;

    private void Awake() {
        texRenderer = GetComponent<Renderer>();
    }

    void Update () {
        offset += scrollSpeed;
        // Renderer.material gives this renderer its own material copy, so other objects that share
        // the material do not scroll.
        texRenderer.material.SetTextureOffset(textureName, offset);
	}
}
