/*
 * Plays every particle system under this object at a chosen size and speed, then cleans up when
 * the effect ends. Awake saves each system's base start size and speed. Play scales both from
 * those saved values and scales the transform to match. Update watches the first system found.
 * When it stops, Update either runs the end callback and destroys the object after a one-shot
 * play, or deactivates it and moves it to the hide position for reuse.
 */
using UnityEngine;

public class ParticleAnime : MonoBehaviour
{
  public string _sortingLayer;

  bool        _life;

  public bool life
  {
    get
    {
      return _life;
    }
  }

  ParticleSystem _particle;

  float[] _sizes;
  float[] _speeds;

  bool _oneShot;

  System.Action _endFunction;

  int _particleCount = 0;
  ParticleSystem[] _particles;

  void Awake()
  {
    // Only this first system's isPlaying decides when Update treats the whole effect as finished.
    _particle = this.gameObject.GetComponentInChildren<ParticleSystem>();
    _particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();

    _particleCount = _particles.Length;
    
    // Base values are kept so each Play multiplies the originals instead of compounding, for
    // example a base size of 0.5 with scale 2 gives 1.0 on every play.
    _sizes = new float[_particleCount];
    _speeds = new float[_particleCount];

    for ( int i = 0; i < _particleCount; i++)
    {
      _sizes[i] = _particles[i].startSize;
      _speeds[i] = _particles[i].startSpeed;
    }
    
  }

  void Update()
  {
    if (!_life)
    {
      return;
    }

    if (!_particle.isPlaying)
    {
      // Clearing _life first means the end handling below runs only once per play.
      _life = false;

      if (_oneShot)
      {
        if (_endFunction != null)
        {
          _endFunction();
        }
        //	自身を削除
        EndParticle();
      }
      //	再生かいりょう！
      else
      {
        this.gameObject.SetActive(false);
        this.gameObject.transform.localPosition = Define.hidePosition;
      }
    }
  }
  

  public void Play(float scale = 1.0f, float speed = 1.0f)
  {
    _life = true;
    this.gameObject.SetActive(true);

    for ( int i = 0; i < _particleCount; i++)
    {
      _particles[i].startSize = _sizes[i] * scale;
      _particles[i].startSpeed = _speeds[i] * speed;
    }

    Vector3 temp = this.gameObject.transform.localScale;
    temp.x = scale;
    temp.y = scale;
    temp.z = scale;
    this.gameObject.transform.localScale = temp;

    _particle.Play();
  }



  public void PlayOneShot(float scale = 1.0f, float speed = 1.0f, System.Action end = null)
  {
    // This flag is never reset, so a later Play on the same object also ends in destruction.
    _oneShot = true;
    _endFunction = end;
    Play(scale, speed);
  }

  public bool IsPlaying()
  {
    return _particle.isPlaying;
  }

  public void EndParticle()
  {
    Destroy(this.gameObject);
  }
}
