/*
 * A pickup item. Init places it and throws it upward with a random impulse, and WaitGrounded then
 * follows the landing: it plays the sound, marks the item grounded, plays the bounce animation and
 * finally freezes the body. InitNoExplod places the item already grounded, with no throw. Update
 * adds the item's id and num to the team bag and destroys it once it is grounded and motionless
 * and a living team role is close.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 拾取物件
/// </summary>

public class MapItem : MonoBehaviour {

    private Rigidbody _r;
    private Transform _t;
    private bool _isGrounded;
    private AudioSource _aus;

    public int id { get; set; }
    public int num { get; set; }
    public bool isGrounded { get { return _isGrounded; } }

    public void Init(Vector3 v,int id,int num)
    {
        this.id = id;
        this.num = num;

        _t = transform;
        _t.position = v;
        _isGrounded = false;
        _aus = GetComponent<AudioSource>();

        _r = GetComponent<Rigidbody>();
        // Each horizontal component is between -2 and 2 and the vertical one between 8 and 10, so
        // the item always pops upward with a small sideways scatter.
        Vector3 forv = new Vector3(
            UnityEngine.Random.Range( -2f, 2f ),
            UnityEngine.Random.Range( 8f, 10f ),
            UnityEngine.Random.Range( -2f, 2f )
            );
        _r.AddForce(forv, ForceMode.Impulse);

        StartCoroutine(WaitGrounded());
    }

    public void InitNoExplod(Vector3 v, int id, int num)
    {
        this.id = id;
        this.num = num;

        _t = transform;
        _t.position = v;
        _isGrounded = true;
        _aus = GetComponent<AudioSource>();

        _r = GetComponent<Rigidbody>();
    }

    IEnumerator WaitGrounded()
    {
        // Waits until the impulse shows up as velocity; otherwise the zero-velocity landing test
        // below would pass at once.
        while (_r.velocity==Vector3.zero)
        {
            yield return null;
        }

        float delay = 0;
        // Landing counts as velocity returning to zero, or one second of summed frame time,
        // whichever comes first.
        yield return new WaitUntil(() =>
        {
            if (_r.velocity == Vector3.zero)
                return true;
            delay += Time.deltaTime;
            if (delay > 1)
                return true;
            return false;
        });
        if(_aus)
            _aus.Play();
        _isGrounded = true;

        BaseFun.ToGround(gameObject);

        Animator anim = GetComponentInChildren<Animator>();
        anim.Play("TanTiao", -1, 0f);
        yield return new WaitForSeconds(0.7f);
        // Gravity is turned off and the velocity zeroed so the item stays put and Update's
        // zero-velocity test can pass.
        _r.useGravity = false;
        _r.velocity=Vector3.zero;
    }

    void Update()
    {
        if( _isGrounded && _r.velocity==Vector3.zero )
        {
            Actor role = Singleton<Team>.Get.GetCloserRole(_t.position, 1.2f, 1.7f, 6f, true, false);
            if (role && !role.IsDead())
            {
                if (_aus)
                    _aus.Stop();
                Singleton<Team>.Get.bag.Insert(id, num, Bag.Resean.拾取);
                Destroy(gameObject);
            }
        }
    }
    public void SetVelocity(Vector3 v)
    {
        _r.velocity = v;
    }
}
