/*
 * Drives one ghost and gathers training rows for the models held by AIController. Each FixedUpdate
 * casts three rays against the Walls layer and appends one rule-labelled thrust row and one steer
 * row to the ghost's buffers. It then either chases a nearby player, slides back to the nearest
 * checkpoint, or lets the models choose thrust and torque in ComputeControl. The buffers go to
 * AIController when the ghost is stuck, times out, hits a wall in the first generation, or reaches
 * a checkpoint while returning. pod must be set through SetGhostParameters before the first
 * FixedUpdate.
 */
using Accord;
using Accord.Math;
using Accord.Statistics.Models.Regression;
using Accord.Statistics.Models.Regression.Linear;
using UnityEngine;


public class EnemyController1 : MonoBehaviour
{
    /// <summary>
    /// Indexes 0 to 4 are read as speed limit, forward thrust, reverse thrust, torque and front
    /// distance threshold.
    /// </summary>
    public float[] pod;
    GameObject player;
    public float distance;
    /// <summary>
    /// stalker means chasing this step; backToCheckPoints, set by a chase or by all rays missing,
    /// holds until a checkpoint is within 2 units.
    /// </summary>
    public bool stalker, hitPlayer, backToCheckPoints;
    //Configurações dos sensores
    float sensorLength;
    float sensorAngle;
    float frontSensorPosition;
    int layer;
    public float sensorLeft;
    public float sensorRight;
    public float sensorFront;
    //Controle de velocidade e checkpoints
    public float velocity;
    public float currentCheckpoint;
    /// <summary>
    /// IDs of the last two distinct checkpoints entered; forwardSense is their difference, positive
    /// when the newer ID is higher.
    /// </summary>
    public float previewCheckpoint;
    public float forwardSense;
    //Controles
    private float thrust; //Propulsor
    private float steer; //Direção
    Rigidbody2D rb;

    //Variaveis para decisão do propulsor
    public int dataSizeTh, dataSizeSt;
    double[][] inputThrust;
    double[][] inputThrustAux;
    double[][] inputSteer;
    double[][] inputSteerAux;
    int[] outputThrust;
    int[] outputThrustAux;
    int[] outputSteer;
    int[] outputSteerAux;
    AIController referee;
    LogisticRegression tThrust;
    LogisticRegression tSteer;
    public bool[] answerThrust;
    public bool[] answerSteer;
    /// <summary>
    /// One tolerance for three checks: stop timer at zero, equal side readings and a changed
    /// checkpoint ID.
    /// </summary>
    public float EPSILON = 0.1f;
    float initialPosition;
    public float countTimeStop;

    void Start()
    {
        stalker = false;
        hitPlayer = false;
        backToCheckPoints = false;
        countTimeStop = 0.0f;
        //Configurações do sensor
        sensorLength = 100f; //Comprimento do sensor
        sensorAngle = 35; //Angulo de abertura do sensor
        frontSensorPosition = 0.1f; //Posição dos sensores
        layer = 1 << LayerMask.NameToLayer("Walls"); //Detecta apenas os Walls
        //Configurações Rb2d
        rb = GetComponent<Rigidbody2D>();
        rb.mass = 3;
        rb.drag = 1;
        rb.angularDrag = 1;
        currentCheckpoint = 1;
        previewCheckpoint = 0;
        dataSizeTh = 1;
        dataSizeSt = 1;
        referee = GameObject.FindGameObjectWithTag("AIController").GetComponent<AIController>();
        // Read once; the ghost keeps these two model references for its whole life.
        tThrust = referee.GetDecisionThrust();
        tSteer = referee.GetDecisionSteer();
        player = GameObject.FindGameObjectWithTag("Player");
    }


    private void FixedUpdate()
    {
        // A reference distance from the origin is taken only while the timer is at zero: on the
        // first step and after each reset.
        if (Mathf.Abs(this.countTimeStop) < EPSILON)
        {
            initialPosition = this.transform.position.magnitude;
        }
        this.countTimeStop = this.countTimeStop + Time.fixedDeltaTime;
        // First generation: each ghost lives about 0.5 s of fixed time, then hands over its rows
        // and is destroyed.
        if (referee.GetComponent<AIController>().GetTimesRessurect()==0)
        {
            if (countTimeStop > 0.5f)
            {
                referee.SetInputThrust(this.inputThrust, this.dataSizeTh - 1, this.outputThrust);
                referee.SetInputSteer(this.inputSteer, this.dataSizeSt - 1, this.outputSteer);
                Destroy(this.gameObject);
            }
        }
        if(referee.GetComponent<AIController>().GetTimesRessurect() != 0)
        {
            // Later generations: only distance from the origin is compared, so staying within 0.1
            // of initialPosition counts as stopped; 10 s of that ends the ghost, and any step
            // outside the band restarts the timer.
            if(this.transform.position.magnitude <= initialPosition+0.1f && this.transform.position.magnitude >= initialPosition-0.1f)
            {
                if (countTimeStop > 10.0f)
                {
                    referee.SetInputThrust(this.inputThrust, this.dataSizeTh - 1, this.outputThrust);
                    referee.SetInputSteer(this.inputSteer, this.dataSizeSt - 1, this.outputSteer);
                    Destroy(this.gameObject);
                }
            }
            else
            {
                this.countTimeStop = 0;
            }
        }
        // Rays start 0.1 units ahead along local up and reach 100 units; the side rays are turned
        // 35 degrees about local z, positive being left.
        Vector3 rayDirectionLength = transform.TransformDirection(Vector3.up) * sensorLength;
        Vector3 sensorStartPos = transform.position;

        sensorStartPos += transform.up * frontSensorPosition;

        sensorLeft = SensorRay(sensorStartPos, Quaternion.AngleAxis(sensorAngle, transform.forward) * rayDirectionLength, sensorLength);
        sensorFront = SensorRay(sensorStartPos, rayDirectionLength, sensorLength);
        sensorRight = SensorRay(sensorStartPos, Quaternion.AngleAxis(-sensorAngle, transform.forward) * rayDirectionLength, sensorLength);

        velocity = rb.velocity.magnitude;
        forwardSense = currentCheckpoint - previewCheckpoint;

        //Guarda dados para aprendizado da decisão do thrust à frente
        if ((sensorFront > pod[4] && velocity < pod[0]) || Mathf.Abs(sensorLeft-sensorRight) < EPSILON)
        {
            // Label 1 when the front is clearer than pod[4] at a speed below pod[0], or when the
            // sides differ by less than EPSILON. For non-NaN values the else-if holds whenever
            // this test fails, so each step adds a row. Example with pod[4] 1 and pod[0] 10: front
            // 5 at speed 4 gives 1; front 0.5 with sides 2 and 6 gives 0.
            this.AddDataThrust(sensorLeft, sensorFront, sensorRight, velocity, 1);

        }
        else if (sensorFront <= pod[4] || velocity >= pod[0])
        {
            this.AddDataThrust(sensorLeft, sensorFront, sensorRight, velocity, 0);
        }
        // Raised only after AddDataThrust, which writes at dataSizeTh-1.
        dataSizeTh++;

        //Guarda dados para aprendizado da decisão do steer para esquerda ou direita
        if (sensorLeft > sensorRight || sensorLeft < sensorRight)
        {
            // Any difference is labelled 1, so sides of 3.00 and 3.05 count as a turn; only
            // exactly equal readings reach the else-if, labelled 0 if the checkpoint ID rose and 1
            // otherwise.
            this.AddDataSteer(sensorLeft, sensorFront, sensorRight, velocity, forwardSense, 1);
        }
        else if (Mathf.Abs(sensorLeft - sensorRight) < EPSILON)
        {
            if (currentCheckpoint > previewCheckpoint)
            {
                this.AddDataSteer(sensorLeft, sensorFront, sensorRight, velocity, forwardSense, 0);
            }
            else
            {
                //"Ideia para aprender quando troca a ordem da direção do steer"
                this.AddDataSteer(sensorLeft, sensorFront, sensorRight, velocity, forwardSense, 1);
            }
        }
        dataSizeSt++;


        // A missing or destroyed player gives the largest float, which keeps the ghost out of
        // chase mode.
        distance = player ? Mathf.Abs((this.transform.position - player.transform.position).magnitude) : float.MaxValue;

        if (distance < 5.0f || hitPlayer)
        {
            stalker = true;
        }
        else
        {
            stalker = false;
        }

        if (stalker)
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {
                Vector3 diff = player.transform.position - this.transform.position;
                // Subtracting 90 degrees points local up, the driving direction, at the player;
                // the turn is capped at 90 degrees per step.
                float rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
                Quaternion target = Quaternion.AngleAxis(rot, Vector3.forward);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, target, 90f);
                // Velocity becomes 4.6 along local up with no sideways part, and spinning stops.
                Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody2D>().velocity);
                vel.y = 4.6f;
                vel.x = 0; 
                this.GetComponent<Rigidbody2D>().velocity = this.transform.TransformDirection(vel);
                this.GetComponent<Rigidbody2D>().angularVelocity = 0f;
            }
            backToCheckPoints = true;
        }
        else
        {
            //Se colidir volta para os checkpoints
            if (backToCheckPoints)
            {
                // The ghost moves straight to the nearest Checkpoint at 4.6 units per second by
                // setting its position; inside FixedUpdate, Time.deltaTime gives the fixed step.
                GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("Checkpoint");
                float minDistance = 100000;
                int idCheckpoint = 1000;
                if (checkpoints.Length != 0)
                {
                    for (int i = 0; i < checkpoints.Length; i++)
                    {
                        float d = (this.transform.position - checkpoints[i].transform.position).magnitude;
                        if (Mathf.Abs(d) < minDistance)
                        {
                            minDistance = Mathf.Abs(d);
                            idCheckpoint = i;
                        }
                    }

                    this.transform.position = Vector2.MoveTowards(transform.position, checkpoints[idCheckpoint].transform.position, (4.6f) * Time.deltaTime);

                    // minDistance was measured before this step's move. Within 2 units, hand over
                    // the rows, restart both counts at 1 so those rows are not sent again, stop
                    // and face a random direction.
                    if (minDistance < 2)
                    {
                        referee.SetInputThrust(this.inputThrust, this.dataSizeTh - 1, this.outputThrust);
                        referee.SetInputSteer(this.inputSteer, this.dataSizeSt - 1, this.outputSteer);
                        dataSizeTh = 1;
                        dataSizeSt = 1;
                        backToCheckPoints = false;
                        rb.velocity = new Vector2(0.0f, 0.0f);
                        transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0.0f, 360.0f));
                    }
                }
            }
            if (!backToCheckPoints)
            {
                ComputeControl(sensorLeft, sensorFront, sensorRight, velocity, forwardSense);
            }

        }
        // All three readings below Mathf.Epsilon, as when no ray hits anything and each reports
        // distance 0, sends the ghost back to a checkpoint.
        if (sensorLeft < Mathf.Epsilon && sensorFront < Mathf.Epsilon && sensorRight < Mathf.Epsilon)
        {
            backToCheckPoints = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only first-generation ghosts die on touching a Walls-tagged trigger.
        if (referee.GetComponent<AIController>().GetTimesRessurect() == 0)
        {
            //Se bater em qualquer parte que não seja o checkpoint, mata e cria outro ghost
            if (other.gameObject.tag.Equals("Walls"))
            {
                referee.SetInputThrust(this.inputThrust, this.dataSizeTh - 1, this.outputThrust);
                referee.SetInputSteer(this.inputSteer, this.dataSizeSt - 1, this.outputSteer);
                Destroy(this.gameObject);
            }
        }


        //Atualiza os checkpoints
        if (other.gameObject.tag.Equals("Checkpoint"))
        {
            // Only a checkpoint with a different ID shifts the pair. Example: current 3, entering
            // 4 gives previous 3, current 4, forwardSense 1; entering 3 again gives previous 4,
            // current 3, forwardSense -1.
            if (System.Math.Abs(other.gameObject.GetComponent<CheckPointsController>().GetCpID() - currentCheckpoint) > EPSILON)
            {
                previewCheckpoint = currentCheckpoint;
                currentCheckpoint = other.gameObject.GetComponent<CheckPointsController>().GetCpID();
            }
        }
    }


    public void SetGhostParameters(float[] UserPod) //Configura o POD criado no EnemyCreator com o AIController
    {
        this.pod = UserPod;
    }


    //Ray que faz a sensação na frente do ghost
    private float SensorRay(Vector2 origin, Vector2 direction , float distance)
    {
        // Each hit overwrites hitPlayer, so after the three calls it reflects the last ray that
        // hit anything; a miss leaves it unchanged.
        RaycastHit2D hit = Physics2D.Raycast(origin, direction, distance, layer); //Desenha a ray sense
        if (hit.collider != null)
        {
            Debug.DrawRay(origin, direction, Color.blue);
            if (hit.collider.tag.Equals("Player"))
            {
                hitPlayer = true;
            }
            else
            {
                hitPlayer = false;
            }
        }
        return hit.distance;
    }

    private void ComputeControl(float sensorL, float sensorF, float sensorR, float ghostVelocity, float forward)
    {
        // Column order must match AddDataThrust and AddDataSteer, since the models were fitted on
        // rows built there.
        double[][] inputs = {
                new double[]{ sensorL, sensorF, sensorR, ghostVelocity}
        };

        double[][] inputsSteer = {
                new double[]{ sensorL, sensorF, sensorR, ghostVelocity, forward }
        };

        answerThrust = tThrust.Decide(inputs);
        answerSteer = tSteer.Decide(inputsSteer);
  
        if (answerThrust[0]) //Decisão de aceleração
        {
            thrust = pod[1];
        }
        else if(!answerThrust[0])
        {
            thrust = -pod[2];
        }

        if (answerSteer[0]) //Decisão de virar
        {

            // Positive torque turns toward the left ray, so a true answer steers toward the side
            // reading the longer distance, and a tie turns right.
            if (sensorLeft > sensorRight)
            {
                steer = pod[3];
            }
            else
            {
                steer = -pod[3];
            }
        }
        else if (!answerSteer[0])
        {
            steer = 0;
        }

        rb.AddRelativeForce(new Vector2(0f, thrust));
        rb.AddTorque(steer);

        
    }


    /// <summary>
    /// Grows the buffer by one row per call: old rows, reached through inputThrustAux, go into
    /// arrays of length dataSizeTh and the new row takes the last index. With dataSizeTh 1 no old
    /// row is read, so a null buffer is fine; otherwise it must hold dataSizeTh-1 rows.
    /// </summary>
    [SerializeField]
    public void AddDataThrust(float sensorL, float sensorF, float sensorR, float ghostVelocity, int output)
    {
        this.inputThrustAux = this.inputThrust;
        this.outputThrustAux = this.outputThrust;
        this.inputThrust = new double[dataSizeTh][];
        this.outputThrust = new int[dataSizeTh];

        for (int i = 0; i < dataSizeTh - 1; i++)
        {
            this.outputThrust[i] = outputThrustAux[i];
            this.inputThrust[i] = new double[4];
            for (int j = 0; j < 4; j++)
            {
                this.inputThrust[i][j] = inputThrustAux[i][j];
            }
        }
        this.inputThrust[dataSizeTh - 1] = new double[4];
        this.inputThrust[dataSizeTh - 1][0] = sensorL;
        this.inputThrust[dataSizeTh - 1][1] = sensorF;
        this.inputThrust[dataSizeTh - 1][2] = sensorR;
        this.inputThrust[dataSizeTh - 1][3] = ghostVelocity;
        this.outputThrust[dataSizeTh - 1] = output;

    }

    /// <summary>
    /// Same growth as AddDataThrust, with the checkpoint direction as a fifth column.
    /// </summary>
    [SerializeField]
    public void AddDataSteer(float sensorL, float sensorF, float sensorR, float ghostVelocity, float forward, int output)
    {
        this.inputSteerAux = this.inputSteer;
        this.outputSteerAux = this.outputSteer;
        this.inputSteer = new double[dataSizeSt][];
        this.outputSteer = new int[dataSizeSt];

        for (int i = 0; i < dataSizeSt - 1; i++)
        {
            this.outputSteer[i] = outputSteerAux[i];
            this.inputSteer[i] = new double[5];
            for (int j = 0; j < 5; j++)
            {
                this.inputSteer[i][j] = inputSteerAux[i][j];
            }
        }
        this.inputSteer[dataSizeSt - 1] = new double[5];
        this.inputSteer[dataSizeSt - 1][0] = sensorL;
        this.inputSteer[dataSizeSt - 1][1] = sensorF;
        this.inputSteer[dataSizeSt - 1][2] = sensorR;
        this.inputSteer[dataSizeSt - 1][3] = ghostVelocity;
        this.inputSteer[dataSizeSt - 1][4] = forward;
        this.outputSteer[dataSizeSt - 1] = output;

    }

}
