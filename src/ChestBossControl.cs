using UnityEngine;

public class ChestBossControl : MonoBehaviour
{
    public GameObject goldChest;
    // Start is called before the first frame update
    void Start()
    {
        // If the first boss is already beaten when this loads, the gold chest shows instead and
        // this object removes itself.
        if(GameController.gameVariables.firstBossDefeated == true){
            goldChest.SetActive(true);
            Destroy(this.gameObject);

        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
