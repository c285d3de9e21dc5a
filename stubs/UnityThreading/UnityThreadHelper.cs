// Stand-in for the UnityThreading library's UnityThreadHelper: the component that runs the main thread's
// dispatcher once per frame, and the worker distributor whose results come back through it. It is made
// on first use, on the main thread, and kept across scenes.
using UnityEngine;

namespace UnityThreading
{
    public class UnityThreadHelper : MonoBehaviour
    {
        private static UnityThreadHelper instance;
        private DispatcherBase dispatcher;
        private TaskDistributor taskDistributor;

        private static UnityThreadHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("UnityThreadHelper");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<UnityThreadHelper>();
                    instance.dispatcher = new DispatcherBase();
                    instance.taskDistributor = new TaskDistributor(instance.dispatcher);
                }
                return instance;
            }
        }

        public static DispatcherBase Dispatcher { get { return Instance.dispatcher; } }

        public static TaskDistributor TaskDistributor { get { return Instance.taskDistributor; } }

        private void Update()
        {
            dispatcher.ProcessTasks();
        }
    }
}
