/*
 * Drives one held firearm or melee weapon: firing, reloading from the shared ammo reserve, bayonet
 * attacks, and their sounds, animation triggers and effects. Recoil, LocalAnimation and
 * InputScript are looked up scene-wide, and AmmoCount comes from a parent. OnActive, called when
 * the weapon is selected, pushes this weapon's recoil settings into the shared Recoil. Shoot and
 * Reload are gated by isReload and input.isSwitching, and the Timer and Meleed coroutines release
 * isReload and canMelee after their delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Weapon : MonoBehaviour
{

    [Header("Weapon Stats")]
    [SerializeField]
    private bool hasBayonet;
    [SerializeField]
    private bool isMeleeWeapon = false;
    [SerializeField]
    private float accuracy = 100f;

    [SerializeField]
    private float velocity = 800f;

    public int bulletType;
    [SerializeField]
    private float reloadTime = 10f;
    public int bulletsInClip;
    [SerializeField]
    private int projectileCount = 50;
    private int projectilesFired = 0;
    [SerializeField]
    private int magazineSize = 1;
    public bool isReload = false;

    [Header("Recoil Stats")]
    [SerializeField]
    private float vertRecoil = .3f;
    [SerializeField]
    private float horRecoil = .3f;
    [SerializeField]
    private float weaponKick = 4f;
    [SerializeField]
    private float weaponCenterSpeed = 8f;
    [SerializeField]
    private float cameraCenterSpeed = 4;

    [Header("Sounds")]
    public AudioSource shots;
    public AudioClip[] shoot;
    public AudioClip melee;
    public AudioClip reload;
    public AudioClip hammer;

    [Header("Animations")]
    public Animator reloadAnim;
    public ParticleSystem smoke;
    public ParticleSystem muzzleFlash;

    [Header("Bullets")]
    public Transform shotPosition;
    public GameObject bullet;
    public GameObject blood;

    [Header("Melee")]
    public Transform meleePosition;
    [SerializeField]
    private float meleeRange = 10;
    [SerializeField]
    private float meleeCoolDown = 2;
    [SerializeField]
    private float meleeDelay = .5f;
    [SerializeField]
    private float reloadDelay = 3f;
    [SerializeField]
    private float hammerDelay = 9f;
    public bool canMelee = true;

    //Components
    private LocalAnimation anims;
    private Recoil recoil;
    private InputScript input;
    private MeshRenderer mesh;
    private AmmoCount ammo;
    private bool hasAmmo = true;

    [Tooltip("Can use zoom with this gun")]
    public bool hasZoom = false;
    public float zoomAmount = 20f;

    public bool isThrowable;




    // Use this for initialization
    void Start()
    {
        // The clip starts full on spawn, whatever the reserve holds.
        bulletsInClip = magazineSize;
        recoil = FindObjectOfType<Recoil>();
        anims = FindObjectOfType<LocalAnimation>();
        input = FindObjectOfType<InputScript>();
        // The reserve is read from an AmmoCount on this object or one of its parents, and Reload
        // depends on it.
        ammo = GetComponentInParent<AmmoCount>();
    }

    public void OnActive()
    {
        input = FindObjectOfType<InputScript>();
        recoil = FindObjectOfType<Recoil>();
        // These overwrite the values of the one shared Recoil, so the settings of the last weapon
        // activated stay in effect.
        recoil.horRecoil = horRecoil;
        recoil.vertRecoil = vertRecoil;
        recoil.weaponKick = weaponKick;
        recoil.weaponCenter = weaponCenterSpeed;
        recoil.centerSpeed = cameraCenterSpeed;
        anims = FindObjectOfType<LocalAnimation>();
    }

    public void Shoot()
    {
        if (!isMeleeWeapon)
        {
            // A shot needs at least one round in the clip and is refused during a weapon switch or
            // while the Timer coroutine still holds isReload.
            if (bulletsInClip > 0 && !input.isSwitching && !isReload)
            {
                int rand = Random.Range(0, shoot.Length);


                bulletsInClip--;

                shots.clip = shoot[rand];
                muzzleFlash.Play();
                shots.Play();
                smoke.Play();
                hasAmmo = false;
                // Spawns projectileCount bullets at the muzzle while using only one round; the
                // default of 50 gives 50 Bullet objects per shot. projectilesFired is reset
                // afterwards so the next shot counts from zero.
                while (projectileCount > projectilesFired)
                {


                    projectilesFired++;
                    GameObject newBullet = Instantiate(bullet, shotPosition.position, shotPosition.rotation);
                    var shot = newBullet.GetComponent<Bullet>();
                    shot.shotPositioning = shotPosition;
                    shot.GO();

                }
                projectilesFired = 0;
                recoil.StartRecoil();
            }
        }
        else
        {
            MeleeAttack();
        }
    }
    public void MeleeAttack()
    {
        if (canMelee)
        {
            // Without a bayonet the call does nothing and canMelee stays true.
            if (hasBayonet)
            {
                canMelee = false;
                reloadAnim.SetTrigger("isMelee");
                StartCoroutine(Meleed());


            }
        }
    }
    public void Switchs()
    {
        reloadAnim.SetBool("isIdleing", true);
    }
    void OnEnable()
    {

    }
    public void Reload()
    {
        if (!isMeleeWeapon)
        {
            // A reload is only considered when the clip is short, and it is refused mid-reload or
            // mid-switch.
            if (bulletsInClip < magazineSize)
            {
                if (!isReload && !input.isSwitching)
                {
                    bool hasFoundReserve = false;
                    // bulletType picks the reserve pool: 1 is explosiveRounds, 2 is lowCal and 3
                    // is buckShot, and any other value finds no reserve. For example, with
                    // magazineSize 5 and 2 rounds loaded, a reserve of 10 becomes 7 and the clip
                    // 5, while a reserve of 2 is moved in full, giving 4 in the clip and 0 left.
                    if (bulletType == 1)
                    {
                        if (ammo.explosiveRounds > magazineSize - bulletsInClip)
                        {
                            ammo.explosiveRounds = ammo.explosiveRounds - (magazineSize - bulletsInClip);
                            bulletsInClip = magazineSize;
                            hasFoundReserve = true;

                        }
                        else if (ammo.explosiveRounds > 0)
                        {
                            bulletsInClip = bulletsInClip + ammo.explosiveRounds;
                            ammo.explosiveRounds = 0;
                            hasFoundReserve = true;
                        }
                    }
                    else if (bulletType == 2)
                    {
                        if (ammo.lowCal > magazineSize - bulletsInClip)
                        {
                            ammo.lowCal = ammo.lowCal - (magazineSize - bulletsInClip);
                            bulletsInClip = magazineSize;
                            hasFoundReserve = true;

                        }
                        else if (ammo.lowCal > 0)
                        {
                            bulletsInClip = bulletsInClip + ammo.lowCal;
                            ammo.lowCal = 0;
                            hasFoundReserve = true;
                        }
                    }
                    else if (bulletType == 3)
                    {
                        if (ammo.buckShot > magazineSize - bulletsInClip)
                        {
                            ammo.buckShot = ammo.buckShot - (magazineSize - bulletsInClip);
                            bulletsInClip = magazineSize;
                            hasFoundReserve = true;

                        }
                        else if (ammo.buckShot > 0)
                        {
                            bulletsInClip = bulletsInClip + ammo.buckShot;
                            ammo.buckShot = 0;
                            hasFoundReserve = true;
                        }
                    }
                    // Rounds are moved at once, so the animation and Timer only delay firing; with
                    // an empty reserve no reload starts at all.
                    if (hasFoundReserve)
                    {
                        isReload = true;
                        reloadAnim.SetTrigger("isReloading");
                        StartCoroutine(Timer());
                    }
                }
            }
        }
    }



    /// <summary>
    /// After meleeDelay, casts a ray of meleeRange from meleePosition. Only a hit whose transform
    /// has an AI plays the melee sound, spawns blood facing out of the surface, deals damage and
    /// bumps the stored MeleeKills counter. canMelee returns only after meleeCoolDown more seconds.
    /// </summary>
    public IEnumerator Meleed()
    {
        yield return new WaitForSeconds(meleeDelay);
        RaycastHit hit;
        if (Physics.Raycast(meleePosition.position, meleePosition.forward, out hit, meleeRange))
        {
            var soldier = hit.transform.GetComponent<AI>();
            if (soldier != null)
            {
                PlayerPrefs.SetInt("MeleeKills", PlayerPrefs.GetInt("MeleeKills") + 1);
                shots.clip = melee;
                shots.Play();
                Instantiate(blood, hit.point, Quaternion.LookRotation(hit.normal));

                soldier.TakeDamage();

            }
        }
        yield return new WaitForSeconds(meleeCoolDown);
        canMelee = true;

    }
    /// <summary>
    /// The waits are differences from the start of the reload, so the timing assumes reloadDelay ≤
    /// hammerDelay ≤ reloadTime. The defaults 3, 9 and 10 play the reload clip at 3 s and the
    /// hammer clip at 9 s, and end the reload at 10 s.
    /// </summary>
    public IEnumerator Timer()
    {
        yield return new WaitForSeconds(reloadDelay);
        shots.clip = reload;
        shots.Play();
        yield return new WaitForSeconds(hammerDelay - reloadDelay);
        shots.clip = hammer;
        shots.Play();
        yield return new WaitForSeconds(reloadTime - hammerDelay);
        isReload = false;
    }
}
