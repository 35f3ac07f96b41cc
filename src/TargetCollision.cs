using System.Collections;
using UnityEngine;

/*
 * A propósito do jogo, os targets (os objetos que dão pontos e trocam de cor) têm que sumir depois que a bala toca neles,
 * essa nova funcionalidade trata disso, assim criando o ciclo da destruição do alvo, que assim como a destruição de bala, se torna
 * importante para a implementação do ciclo universal da aplicação.
 */
public class TargetCollision : MonoBehaviour
{
    private float _oclussionDelay = 3f;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Tiro")
        {
            // Hidden and collider-disabled rather than destroyed, so the same target comes back
            // after _oclussionDelay seconds, 3 by default.
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.enabled = false;

            SphereCollider thatCollider = GetComponent<SphereCollider>();
            thatCollider.enabled = false;

            // Start coroutine to show after 3 seconds
            StartCoroutine(ShowAfterDelay());
        }
        if (other.tag == "Parede")
        {
            // Invertendo a direção para mundar o rumo do objeto apenas se for parede, senão ele entra em looping
            GetComponent<TargetDispersal>().direction = -GetComponent<TargetDispersal>().direction;
        }
    }

    IEnumerator ShowAfterDelay()
    {
        yield return new WaitForSeconds(_oclussionDelay);

        Show();
    }
    
    private void Show()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.enabled = true;

        SphereCollider thatCollider = GetComponent<SphereCollider>();
        thatCollider.enabled = true;
    }
}
