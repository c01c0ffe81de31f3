/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using Ionic.Zlib;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace Fish
{
    public class Test : MonoBehaviour
    {
    }
}
