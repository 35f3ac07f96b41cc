using UnityEngine;

/*
 * Esta classe tem a opção de fazer os targets se moverem e variar sua posição, a escolha de não utilizar foi feita pela falta de
 * espaço na plataforma mobile. Não sei se faria diferença se o boss não ficasse dentro da tela do celular.
 * Poderia ser ativado apenas para o boss. "SetRandomDirection", faz a classe ser chamada apenas uma vez no Start, definindo
 * a direção para onde o target será movido a partir daquele ponto.
 */
public class TargetDispersal : MonoBehaviour
{
    public Vector3 direction;
    private float speed = 5f;

    void Start()
    {
        SetRandomDirection();
    }

    void Update()
    {
        Move();
    }

    private void Move()
    {
        transform.Translate(direction * speed * Time.deltaTime);
        // Clamps z to 0 each frame so targets stay on the plane the camera shows.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    private void SetRandomDirection()
    {
        float angle = Random.Range(0f, 360f);
        // Unit vector in the XY plane, e.g. an angle of 90 gives (0, 1, 0).
        direction = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Reverses on touching another target; two targets that stay overlapping can flip back and
        // forth each frame.
        if (other.CompareTag("Tesouro") || other.CompareTag("Comum"))
        {
            direction = -direction;
        }
    }
}
