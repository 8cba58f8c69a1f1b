using UnityEngine;

public class ExplodeObject : MonoBehaviour {
	
	public ParticleSystem particleAnim;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The explosion removes itself once its particle system stops.
		if(particleAnim.isStopped)
			Destroy(this.gameObject);
	}
	
	public void playAtPosition (Vector3 pos){
		this.transform.localPosition = pos;
		this.particleAnim.Play();
	}
}
