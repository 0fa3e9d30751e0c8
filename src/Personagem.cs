using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player controller: moves by input axes scaled by velocidade, drives walk animations, keeps the
/// camera at a fixed offset, and runs the key pickup and door unlock flow through triggers.
/// </summary>
public class Personagem : MonoBehaviour
{
    [SerializeField]
    private Animator personControler;
    [SerializeField]
    private Canvas interacoes;
    public Image image;
    public Sprite[] inteAcoes;
    bool inter = false; // inter = interação
    float tempinter = 0; // temp inter = Temporizador da interação

    bool conttemp = false; // conttemp = contador temporizador
    [SerializeField]
    private int velocidade;
    private float h;
    private float v;
    [SerializeField]
    private Transform fundo;
    [SerializeField]
    private GameObject efeito_sonoro;
    public GameObject doorPosition;
    [SerializeField]
    private GameObject efeito_sonoro_chave;
    public GameObject keyPosition;
    [SerializeField]
    private Image icone;


    private const int V = 5; 
    private const float TempoEfeitoSonoro = 5f;
    float preschve = 0; // preschve = pressionar tempo
    bool acp = false; // acp = acção pressionada
    bool cp = false; // cp = continuar presisonada

    bool chave = false;
    bool pegarchave = false;

    // cameraup_,cameradown,cameraleft,cameraright
    GameObject mainCamera;
    Vector3 offset;
    public bool esq;
    public bool dir;
    public bool cima;
    public bool baixo;


    // Start is called before the first frame update
    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        offset = mainCamera.transform.position - transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(conttemp == true) // Se contador for verdadeiro
        {
            Color corVisivel = image.color;
            corVisivel.a = 1f;
            image.color = corVisivel; // Aparecer a imagem
            // Counts down by frame time, so tempinter = 2 hides the image after about 2 seconds,
            // not after 2 frames.
            tempinter -= Time.deltaTime; // tempinter -1 segundo 
        }
        // The door prompt window ages every frame, so it closes 5 seconds after it opens.
        preschve -= Time.deltaTime;
        // Also runs while the timer is idle at or below 0, so the image is forced invisible each
        // frame until something rearms tempinter.
        if (tempinter <= 0) // Temporizador menor que 0
        {
            Color corInvisivel = image.color;
            corInvisivel.a = 0f;
            image.color = corInvisivel; // Desaparecer a imagem
            conttemp = false;
        }
        if(inter == true)
        {
            // Rearmed every frame while inter is set, then cleared, so a trigger shows the
            // inteAcoes[6] prompt for 2 seconds of scaled time.
            tempinter = 2; // Tempo para desaparecer
            conttemp = true;
            image.sprite = inteAcoes[6];
            inter = false;
        }

        // Swiches da movimentação de cada uma das câmeras
        float h = Input.GetAxis("Horizontal") * Time.deltaTime;
        float v = Input.GetAxis("Vertical") * Time.deltaTime;
        // Edge flags block only the motion that would move past that edge, so the player can still
        // move back away from it.
        if (esq)
        {
            if(h < 0)
            {
                h = 0;
            }
        }

        if (dir)
        {
            if(h >0)
            {
                h = 0;
            }
        }

        if (cima)
        {
            if (v > 0)
            {
                v = 0;
            }
        }

        if (baixo)
        {
            if(v < 0)
            {
                v = 0;
            }
        }

        // Both values are already scaled by deltaTime; Mover multiplies by velocidade, so
        // velocidade is in units per second.
        Mover(h, v);
        AnimControler(h, v);

        // Depois da câmera ser ativada, faz com que a mesma siga o personagem
        mainCamera.transform.position = transform.position + offset;

        if(pegarchave == false) // Se pegarchave for falso
        {
            if(preschve > 0) // Se o preschve for maior que 0
            {
                if (Input.GetKeyDown(KeyCode.I)) // Se clicar no i
                {
                    tempinter = 5;
                    preschve = 5; // preschve recebe 5
                    conttemp = true;
                    acp = true;
                    cp = true;
                }

                if (preschve > 3 && acp == true) // Se preschve for maior que 3 e acp verdadeiro 
                {
                    image.sprite = inteAcoes[1]; // image irá aparecer a imagem do inteacoes 1
                }

                if (preschve <= 3 && cp == true) // Se preschve for menor ou igual a 3 e cp verdadeiro 
                {
                    image.sprite = inteAcoes[2]; // image irá aparecer a imagem do inteacoes 2
                }

            }
            else
            {
                acp = false;
                cp = false;
            }
        }

        if(pegarchave == true)
        {
            if(Input.GetKeyDown(KeyCode.I)) // Se apertar 'I'
            {
                // chave stays true from here on; nothing shown resets it, so the door can be
                // opened on any later touch.
                chave = true;
                icone.enabled = true; // Icone da chave irá aparecer
                // Audio da chave
                GameObject efeito = Instantiate(efeito_sonoro_chave, transform.position, transform.rotation);
                // The sound object is removed after TempoEfeitoSonoro seconds, so clips longer than
                // that get cut off.
                Destroy(efeito, TempoEfeitoSonoro);
                Destroy(keyPosition); // Destruir a chave
            }
        }
    }
    void Mover(float h, float v)
    {
        transform.Translate(new Vector3(h * velocidade, v * velocidade, 0)); // Movimentação do personagem
    }

    void AnimControler(float h, float v)
    {
        if(h < 0f) // Se h for menor que 0 -> Andar da esquerda se h for verdadeiro
        {
            personControler.SetBool("Parado", false);
            personControler.SetBool("Andar_Frente", false);
            personControler.SetBool("Andar_Costas", false);
            personControler.SetBool("Andar_Esquerda", true);
            personControler.SetBool("Andar_Direita", false);

        }else if(h > 0f) // Se h for maior que 0 -> Andar da direita se h for verdadeiro
        {
            personControler.SetBool("Parado", false);
            personControler.SetBool("Andar_Frente", false);
            personControler.SetBool("Andar_Costas", false);
            personControler.SetBool("Andar_Esquerda", false);
            personControler.SetBool("Andar_Direita", true);
        }


        // The vertical checks come after the horizontal ones, so on diagonal input the up or down
        // animation wins.
        if(v > 0f) // Se v for maior que 0 -> Andar em cima(Virado para as costas do persona)
        {
            personControler.SetBool("Parado", false);
            personControler.SetBool("Andar_Frente", false);
            personControler.SetBool("Andar_Costas", true);
            personControler.SetBool("Andar_Esquerda", false);
            personControler.SetBool("Andar_Direita", false);
        }

        if (v < 0f) // Se v for menor que 0 -> Andar em baixo(Virado para frente do persona)
        {
            personControler.SetBool("Parado", false);
            personControler.SetBool("Andar_Frente", true);
            personControler.SetBool("Andar_Costas", false);
            personControler.SetBool("Andar_Esquerda", false);
            personControler.SetBool("Andar_Direita", false);
        }
    
        if(h == 0 && v == 0) // Se a tecla H e a tecla V não for pressionada -> Personagem Parado
        {
            personControler.SetBool("Parado", true);
            personControler.SetBool("Andar_Frente", false);
            personControler.SetBool("Andar_Costas", false);
            personControler.SetBool("Andar_Esquerda", false);
            personControler.SetBool("Andar_Direita", false);
        }
    }

    // Ações
    private void OnTriggerEnter2D(Collider2D colisao) // colisao pela box collide
    {

        if (colisao.gameObject.CompareTag("Chaves")) // Se a posição da chave obtiver delimitada
        {
            inter = true;
            pegarchave = true;
        }

        // Checked before the chave == false branch; chave is not changed in between, so only one
        // of the two door branches runs per contact.
        if (chave == true) // Se a chave for verdadeira
        {
            if(colisao.gameObject.CompareTag("Porta")) // Se a posição da porta obtiver delimitada
            {
                icone.enabled = false; // tirar a imagem da chave da hud
                // Som da porta ao destrancar 
                GameObject efeito = Instantiate(efeito_sonoro, transform.position, transform.rotation);
                Destroy(efeito, TempoEfeitoSonoro);
                // Uses the first object tagged Porta found in the scene, which need not be the
                // collider just touched.
                GameObject door = GameObject.FindGameObjectWithTag("Porta");
                door.SetActive(false);
                // The renderer is hidden at once because Destroy only takes effect at the end of
                // the frame.
                fundo.GetComponent<Renderer>().enabled = false; // Desligar o frame do plano de fundo
                Destroy(doorPosition); // Destruir pivot da porta
                Destroy(fundo.gameObject); // Destruir o fundo
            }
        }

        if(chave == false) // Se a chave for falso (Não carregar na tecla I)
        {
            if(colisao.gameObject.CompareTag("Porta")) // Se porta for trancada -> Executar o inter
            {
                inter = true;
                preschve = 5;
            }
        }
        
    }

    private void OnTriggerStay2D(Collider2D colisao) 
    {
        if(colisao.gameObject.CompareTag("Chaves")) // se a posição da chave for delimitada -> Destruir a chave
        {
            // Removes the key object when the player is still touching it after taking it; the
            // same frame's Destroy(keyPosition) may already cover this.
            if(chave == true)
            {
                Destroy(colisao.gameObject); // destruir chave
            }
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        pegarchave = false;
    }

}
