using UnityEngine;

// Declared by the character select screen; nothing reads a member of it.
public class SwipeDetector : MonoBehaviour
{
}
