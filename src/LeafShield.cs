/*
 * Animates the leaf shield. Start creates a pool of 20 leaf sprites once. While the shield is
 * enabled, a new leaf appears every 0.1 s until all 20 orbit, and each leaf circles the centre
 * while spinning. GameManager is asked to destroy the shield when its bonus time runs out, and the
 * leaves blink during the last 3 seconds. Disabling hides every leaf and resets the count, so the
 * next enable rebuilds the ring from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeafShield : MonoBehaviour
{
    public GameObject pfLeaf;

    private List<UISprite> listLeafs = new List<UISprite>();
    private int maxLeafs = 20;
    private int maxCurrent = 0;

    private float timeAppear = 0f;

    public float timeMax;
    private float timeCurrent;

    private float hideFrame = 0f;

    void Start()
    {
        Spawner.InitPrefab(this.pfLeaf, this.maxLeafs);

        for (int i = 0; i < this.maxLeafs; ++i)
        {
            GameObject go = Spawner.Instantiate(this.pfLeaf, this.gameObject);
            UISprite sprLeaf = go.GetComponent<UISprite>();
            sprLeaf.spriteName = "LeafShield0" + Random.Range(1, 4);
            sprLeaf.enabled = false;
            this.listLeafs.Add(sprLeaf);
        }
    }

    void OnEnable()
    {
        this.timeMax = Manager.Instance.getTimeBonus(TypeBonus.Shield, SaveManager.Instance.upgradeShield);
        this.timeCurrent = this.timeMax;

        for (int i = 0; i < this.maxCurrent; ++i)
            this.listLeafs[i].enabled = true;

        this.hideFrame = 0;
    }

    void OnDisable()
    {
        for (int i = 0; i < this.listLeafs.Count; ++i)
            this.listLeafs[i].enabled = false;

        this.maxCurrent = 0;
    }

    void Update()
    {
        if (this.maxCurrent < this.maxLeafs)
        {
            this.timeAppear += Time.deltaTime;
            if (this.timeAppear > 0.1f)
            {
                // Each new leaf starts 30 to 49 units left of the centre, since the integer
                // Random.Range excludes 50.
                this.listLeafs[this.maxCurrent].transform.localPosition = Vector3.left * Random.Range(30, 50);
                this.listLeafs[this.maxCurrent].spriteName = "LeafShield0" + Random.Range(1, 4);
                this.listLeafs[this.maxCurrent].enabled = true;

                this.timeAppear = 0f;
                this.maxCurrent++;
            }
        }

        this.timeCurrent -= Time.deltaTime;

        if (this.timeCurrent <= 0f)
            GameManager.Instance.destroyShield();

        if (this.timeCurrent <= 3f)
            this.hideFrame += Time.deltaTime;

        for (int i = 0; i < this.maxCurrent; ++i)
        {
            Vector3 point = this.listLeafs[i].transform.localPosition.normalized;
            point.z = 0;
            // Turning the unit radius vector 90 degrees gives the tangent, so moving along it at
            // 190 units per second makes the leaf circle the centre.
            point = new Vector3(-point.y, point.x, 0);

            this.listLeafs[i].transform.localPosition += point * 190 * Time.deltaTime;
            this.listLeafs[i].transform.localRotation = Quaternion.Euler(0, 0, this.listLeafs[i].transform.localRotation.eulerAngles.z + 500 * Time.deltaTime);

            // hideFrame grows only in the last 3 s. Each time it passes 0.1 every visible leaf
            // toggles, and the subtraction below keeps the blink period at 0.1 s.
            if (this.hideFrame > 0.1f)
                this.listLeafs[i].enabled = !this.listLeafs[i].enabled;
        }

        if (this.hideFrame > 0.1f)
        {
            this.hideFrame -= 0.1f;
        }
    }
}
