// Stand-in for CRIWARE File System (CriFsBindRequest): the outcome of a bind; error is null on success.
using System.Collections;
using UnityEngine;

public class CriFsBindRequest
{
    public uint bindId { get; private set; }
    public string error { get; private set; }
    public bool isDone { get { return true; } }

    internal CriFsBindRequest(uint bindId, string error)
    {
        this.bindId = bindId;
        this.error = error;
    }

    public Coroutine WaitForDone(MonoBehaviour mb)
    {
        return mb.StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        while (!isDone) yield return null;
    }
}
