/*
 * Bootstrap object: reading ApplicationMgr.S in Awake creates the app manager singleton, and Start
 * then destroys this loader.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class AppLoader : MonoBehaviour
    {
        void Awake()
        {
            Log.i("Init[{0}]", TMonoSingleton<ApplicationMgr>.S.GetType().Name);
        }

        void Start()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
