/*
 * Switches every legacy `ParticleEmitter` under this object on or off together, along with any
 * `TrailRenderer` or `LightningBolt` on the same objects. `Awake` turns everything off. Setting
 * `Emit` flags a change that the next `Update` applies. For one-shot effects, emission lasts a
 * single frame: the following `Update` shuts everything off, and `AllOneShotParticlesDead` turns
 * true once the longest emitter `maxEnergy` has run out.
 */
using UnityEngine;

public class rcCompoundVisualEffect : MonoBehaviour {
	
	public bool isOneShot;
	public Transform proceduralVFXTarget;
	
	private ParticleEmitter[] emitters;
	private bool emit, changed;
	private float allOneShotParticlesDeadTimer;

	public bool Emit {
		get { return this.emit; }
		// Setting `Emit` to the same value still counts as a change, so a one-shot can be fired
		// again.
		set { this.emit = value; this.changed = true; }
	}
	
	public bool AllOneShotParticlesDead {
		get; private set;
	}
	
	void Awake() {
		emitters = transform.GetComponentsInChildren<ParticleEmitter>();
		foreach( ParticleEmitter em in emitters ) {
			em.emit = false;
			
			TrailRenderer tr = em.GetComponent<TrailRenderer>();
			if ( tr != null ) {
				tr.enabled = false;
			}
			
			LightningBolt lb = em.GetComponent<LightningBolt>();
			if ( lb != null ) {
				lb.gameObject.SetActive( false );
			}
		}
		
		if( isOneShot ) {
			// One-shots start out marked dead, so callers see an effect that is idle.
			this.AllOneShotParticlesDead = true;
		}
	}
	
	void Update() {
		
		if ( changed ) {
			
			if ( emit && isOneShot ) {
				allOneShotParticlesDeadTimer = 0;
				AllOneShotParticlesDead = false;
			}
			
			foreach( ParticleEmitter em in emitters ) {
				em.emit = emit;
				
				// if theres an emitter that lives longer, so it as a reference to kill off all particles on the emitter
				if ( emit && isOneShot && em.maxEnergy > allOneShotParticlesDeadTimer ) {
					// The countdown is set to the longest `maxEnergy` among the emitters, since
					// those particles are the last to disappear.
					allOneShotParticlesDeadTimer = em.maxEnergy;
				}
				
				TrailRenderer tr = em.GetComponent<TrailRenderer>();
				if ( tr != null ) {
					tr.enabled = emit;
				}
				
				LightningBolt lb = em.GetComponent<LightningBolt>();
				if ( lb != null ) {
					// The target is set before the object is switched on.
					lb.target = proceduralVFXTarget;
					lb.gameObject.SetActive( emit );
				}
			}
			
			changed = false;
		}
		// super special case for one shot effects - don't reemit ALL should have stopped emittinglol
		else if ( emit && !changed && isOneShot ) {
			
			foreach( ParticleEmitter em in emitters ) {
				em.emit = false;
			
				TrailRenderer tr = em.GetComponent<TrailRenderer>();
				if ( tr != null ) {
					tr.enabled = false;
				}
				
				LightningBolt lb = em.GetComponent<LightningBolt>();
				if ( lb != null ) {
					lb.gameObject.SetActive( false );
				}
			}
			
			emit = false;
		}
		
		
		// The countdown only runs for one-shots.
		if ( isOneShot && allOneShotParticlesDeadTimer > 0 ) {
			allOneShotParticlesDeadTimer -= Time.deltaTime;
			if ( allOneShotParticlesDeadTimer <= 0 ) {
				this.AllOneShotParticlesDead = true;
			}
		}
		
	}
	
	/// <summary>
	/// Removes particles that have already been emitted, on every emitter.
	/// </summary>
	public void ClearExistingParticles() {
		foreach( ParticleEmitter em in emitters ) {
			em.ClearParticles();
		}
	}
}
