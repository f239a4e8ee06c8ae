/*
 * At startup, writes the assigned texture as a PNG file named SavedImage.png into the project's
 * data folder, logging an error and writing nothing if no texture is set.
 */
using UnityEngine;

public class TextureToPNG : MonoBehaviour
{
    [SerializeField]
    private Texture2D texture;

    void Start()
    {
        // The same path is used on every run, so each run replaces the previous file.
        SaveTextureAsPNG(texture, Application.dataPath + "/SavedImage.png");
    }

    void SaveTextureAsPNG(Texture2D texture, string fullPath)
    {
        if (texture == null)
        {
            Debug.LogError("Texture boş, PNG'ye çevrilemiyor!");
            return;
        }
        // EncodeToPNG needs a texture that is readable from script.
        byte[] bytes = texture.EncodeToPNG();
        System.IO.File.WriteAllBytes(fullPath, bytes);
        Debug.Log("PNG dosyası kaydedildi: " + fullPath);
    }
}
