/*
 * Trigger on one side of a Personagem: while it touches a Parede-tagged collider, it sets that
 * character's flag for each side enabled here.
 */
using UnityEngine;

public class Colisao : MonoBehaviour {

    public Personagem personcol;
    public bool esq;
    public bool dir;
    public bool cima;
    public bool baixo;
	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerStay2D(Collider2D colisao)
    {
        if(colisao.gameObject.CompareTag("Parede"))
        {
            if (esq == true)
                personcol.esq = true;
            if (dir == true)
                personcol.dir = true;
            if (cima == true)
                personcol.cima = true;
            if (baixo == true)
                personcol.baixo = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Parede"))
        {
            // Exit clears all four flags, even ones set by other side triggers still touching a
            // wall; their OnTriggerStay2D sets them again on later physics steps.
            personcol.esq = false;
            personcol.dir = false;
            personcol.cima = false;
            personcol.baixo = false;
        }
    }


}
