// Stand-in for CRIWARE's CriManaPlayer: no movie is decoded, so it has no movie material.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
    public Material movieMaterial { get; private set; }
}
