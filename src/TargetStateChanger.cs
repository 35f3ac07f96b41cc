using System;
using System.Collections;
using UnityEngine;

/* 
 * Esta classe define o que acontece com os "Target's". Para implementar o ciclo de troca de estado, e assim, disponibilizar a prática
 * da funcionalidade do jogo, que a pessoa tem que saber atirar em qual objeto deve, em ordem para conseguir marcar pontos.
 * É a cor que define qual deve ser o objeto correto.
 */
public class TargetStateChanger : MonoBehaviour
{
    private int _startStateIndex;
    private float _stateChangerDelay = 3f;
    // Shared, so targets started in the same frame do not get the same seed.
    private static System.Random random = new System.Random();

    private bool GameIsOn;

    //Inicio do State Changer
    void Start()
    {
        GameIsOn = true;

        // Only the parity matters: even starts blue "Comum", odd starts green "Tesouro", about
        // half each.
        _startStateIndex = random.Next(0, 360); //Retorna inteiros de 0 até o valor declarado (exclusivo)

        if (_startStateIndex % 2 == 0)
        {
            // The tag doubles as the scoring state that BulletCollision reads, so tag and colour
            // must change together.
            tag = "Comum";
            GetComponent<Renderer>().material.color = Color.blue;
            Debug.Log("Cor mudada para azul");
        }
        else if(_startStateIndex % 2 != 0)
        {
            tag = "Tesouro";
            GetComponent<Renderer>().material.color = Color.green;
            Debug.Log("Cor mudada para verde");
        }



        // Each change starts the next coroutine, giving a switch every _stateChangerDelay seconds,
        // 3 by default.
        StartCoroutine(ChangeAfterDelay());
    }

    // Função que alterna o estado do target e agenda a próxima mudança
    void StateChanger()
    {
        if (tag == "Comum")
        {
            tag = "Tesouro";
            GetComponent<Renderer>().material.color = Color.green;
            Debug.Log("Cor mudada para verde");
        }
        else if (tag == "Tesouro")
        {
            tag = "Comum";
            GetComponent<Renderer>().material.color = Color.blue;
            Debug.Log("Cor mudada para azul");
        }
        else
        {
            // Reached only if the tag was changed elsewhere to something else; the cycle still
            // goes on.
            Debug.Log("Exception");
        }

        StartCoroutine(ChangeAfterDelay());
    }

    // Esta função implementa a propriedade da "Coroutine", para que a mudança de estado aconteça a cada intervalo.
    // Quando "GameIsOn" é desligado via "GameIsOnChanger", o target para de trocar de estado e "desliga" as coroutines.

    IEnumerator ChangeAfterDelay()
    {
        // GameIsOn is only read before the wait, so turning it off stops the cycle after the
        // pending change, not at once.
        if (GameIsOn)
        {
            yield return new WaitForSeconds(_stateChangerDelay);
                StateChanger();
        }
        else
        {
            // Stops every coroutine on this component, not only the state cycle.
            StopAllCoroutines();
        }
    }

    public void GameIsOnChanger(bool stateChosen)
    {
        GameIsOn = stateChosen;
    }

}
