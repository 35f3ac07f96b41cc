using UnityEngine;

/*
 * Esta classe implementa as funcionalidades necessárias para detectar o toque na tela e
 * disparar o tiro a partir da posição do player até o parâmetro passado em "Vector3 targetPosition".
 * Detecta o toque, cria um raio a partir desse ponto, e a trajetória desse vector3 é para onde a bala será disparada.
 */
public class Shooting : MonoBehaviour
{
    public Transform playerTransform;
    public Transform gunTransform;
    public GameObject projectilePrefab;
    public LayerMask focusLayer;
    public float projectileSpeed = 10f;


    void Update()
    {
        // Only the first touch, on the frame it begins, fires; held or extra fingers do nothing.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Debug.Log("Touch detected");

            Vector3 touchPosition = Input.GetTouch(0).position;
            Ray ray = Camera.main.ScreenPointToRay(touchPosition);
            RaycastHit hit;

            // The ray only hits colliders on focusLayer, so taps outside that layer fire nothing.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, focusLayer))
            {
                Debug.Log("Hit detected on focus layer");

                Vector3 targetPosition = hit.point;
                Vector3 direction = (targetPosition - gunTransform.position).normalized;
                // The gun only turns to face the point; the projectile's direction is computed
                // from the player position, not the gun.
                gunTransform.rotation = Quaternion.LookRotation(direction);

                DebugDrawRay(ray.origin, ray.direction * 100f, Color.yellow, 2f);
                FireProjectile(hit.point);
            }
            else
            {
                Debug.Log("No hit detected on focus layer");
            }
        }
    }

    void FireProjectile(Vector3 targetPosition)
    {
        // If the hit point equals the player position, normalized gives zero and the projectile
        // spawns without moving.
        Vector3 direction = (targetPosition - playerTransform.position).normalized;

        GameObject projectile = Instantiate(projectilePrefab, playerTransform.position, Quaternion.identity);
        // The prefab must carry a Rigidbody, or GetComponent returns null and this throws.
        projectile.GetComponent<Rigidbody>().velocity = direction * projectileSpeed;
    }

    void DebugDrawRay(Vector3 start, Vector3 direction, Color color, float duration)
    {
        Debug.DrawLine(start, start + direction, color, duration);
    }
}
