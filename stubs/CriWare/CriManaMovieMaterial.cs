// Stand-in for CRIWARE Sofdec2 (CriManaMovieMaterial): the component that plays a movie into a material.
// Nothing is decoded; the player's status moves as it would (see CriMana.Player).
using UnityEngine;

public class CriManaMovieMaterial : MonoBehaviour
{
    private readonly CriMana.Player moviePlayer = new CriMana.Player();
    private Material movieMaterial;

    public CriMana.Player player { get { return moviePlayer; } }

    public Material material
    {
        get
        {
            if (movieMaterial == null) movieMaterial = new Material(Shader.Find("UI/Default"));
            return movieMaterial;
        }
    }

    public void Play()
    {
        moviePlayer.Start();
    }

    public void Stop()
    {
        moviePlayer.Stop();
    }

    public void Pause(bool sw)
    {
        moviePlayer.Pause(sw);
    }
}
