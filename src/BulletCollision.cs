using UnityEngine;

/*
 * Essa classe é para mapear as colisões da bala, baseado nas tags dos colliders que a bala colide.
 * Baseados nessas informações, dispara o método do Game Manager que adiciona pontuação.
 * Destrói a bala em seguida. Com isso, cria-se o ciclo do Projétil.
 */
public class BulletCollision : MonoBehaviour
{
    private GameObject Gm;
    void Start()
    {
        // Looked up by object name, so the scene must hold an object named exactly "GameManager".
        Gm = GameObject.Find("GameManager");
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Collisão detectada com: " + other.tag);
        
        if (other.tag == "Tesouro")
        {
            // Only a bullet hitting a target currently tagged "Tesouro" scores; "Comum" targets
            // let the bullet pass through untouched.
            Gm.GetComponent<GameManager>().ScoreIncreaser();
            Destroy(gameObject);
        }
        else if(other.tag == "Parede")
        {
            Destroy(gameObject);
        }
    }
}
