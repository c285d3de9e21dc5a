/// <summary>
/// Builds a random debug stage layout as a list of object IDs with a fixed rotation.
/// </summary>
public class DebugStageObject
{
    public readonly static ulong[] READONLY_OBJCT_IDS = new ulong[] 
    {
        100,
        101,
        102,
        103,
        104,
        105,
        106,
        107,
        108,
        9999
    };

    /// <summary>
    /// Pool for random picks: the full ID list minus 103 and 9999.
    /// </summary>
    public readonly static ulong[] READONLY_OBJCT_IDS_RAND = new ulong[]
    {
        100,
        101,
        102,
        104,
        105,
        106,
        107,
        108,
    };

    public System.Collections.Generic.List<DebugStageObjectItem> ObjectList { get { return mStageObjectItems; } }
    private System.Collections.Generic.List<DebugStageObjectItem> mStageObjectItems = new System.Collections.Generic.List<DebugStageObjectItem>(); 

	public class DebugStageObjectItem
    {
        public DebugStageObjectItem(UnityEngine.Vector3 rotate, ulong id)
        {
            this.rotate = rotate;
            this.id = id;
        }
        public UnityEngine.Vector3 position { get; private set; }
        public UnityEngine.Vector3 rotate { get; private set; } 
        public ulong id { get; private set; }


        public void SetPosition(UnityEngine.Vector3 position)
        {
            this.position = position;
        }
    }

    /// <summary>
    /// Always returns 16 items: one 9999 item first, then 15 items drawn from the random pool. All
    /// items use rotation (0, 180, 0) and keep the default zero position until SetPosition is
    /// called.
    /// </summary>
    public static DebugStageObject GetDebugStage()
    {
        DebugStageObject Object = new DebugStageObject();

        Object.ObjectList.Add(new DebugStageObject.DebugStageObjectItem(new UnityEngine.Vector3(0, 180, 0), 9999));
        for (int i = 0, max = 15; i < max; i++)
        {
			// The int overload of Random.Range excludes its upper bound, so the index runs from 0
			// to 7 here.
			var r = READONLY_OBJCT_IDS_RAND[UnityEngine.Random.Range(0, READONLY_OBJCT_IDS_RAND.Length)];
            var data = new DebugStageObjectItem(new UnityEngine.Vector3(0, 180, 0), r);
        
            Object.ObjectList.Add(data);
        }

        return Object;
    }
}
