using UnityEngine;

public class BlockLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Delayed 3 s so block generation does not slow scene start.
		Invoke("Load",3);
	}
	
	void	Load()
	{
		// block作成はシーン初期化段階やると重い
		SendMessage("GenerateBlocksAll",100);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
