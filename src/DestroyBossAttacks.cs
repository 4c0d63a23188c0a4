using UnityEngine;

public class DestroyBossAttacks : MonoBehaviour {
    
    public bool isfirstBoosAttack;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // First-boss attacks go away when the first boss falls; all others go when the final boss
        // is beaten, either through progress or through the flag.
        if (isfirstBoosAttack) {
            if (GameController.gameVariables.firstBossDefeated) {
                Destroy(this.gameObject);
            }
        } else {
            if (GameController.gameVariables.gameProgress == GameController.GameProgress.FINAL_BOSS_DEFEATED || GameController.gameVariables.finalBossDefeated) {
                Destroy(this.gameObject);
            }
        }
    }
}
