using UnityEngine;

public class ss_SystemSound : MonoBehaviour
{
}
public class AudioClipData
{
}
