/*
 * Calls UpdateModel on each listed preview; only a selected preview changes the visible model.
 */
using UnityEngine;

public class CharacterPreviewUpdater : MonoBehaviour {

    [SerializeField] CharacterPreview[] characters;

    public void UpdateModels() {
        for(int i = 0; i < characters.Length; i++) {
            characters[i].UpdateModel();
        }
    }
}
