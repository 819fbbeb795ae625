using UnityEngine;

public class ObjectPool : Singleton<ObjectPool>
{
    // Pooled objects wait inactive under the pool until they are used again.
    public void Restore(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
    }
}
