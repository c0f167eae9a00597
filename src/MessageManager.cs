/*
 * Publishes itself statically on Awake and holds an inspector-set ByteManager.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    public static MessageManager Instance;

    [SerializeField]
    private ByteManager byteManager;

    void Awake()
    {
        Instance = this;
    }
}
