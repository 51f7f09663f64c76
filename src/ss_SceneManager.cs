using UnityEngine;

public class ss_SceneManager : MonoBehaviour
{
}
