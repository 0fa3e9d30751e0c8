/*
 * Runs generations of ghosts that share two logistic regression models, one for thrust and one for
 * steering. Start spawns the first generation and fits both models on one fixed example. Each
 * ghost fetches the models in its own Start, which Unity runs after this method returns. Ghosts
 * send their labelled sensor rows back through SetInputThrust and SetInputSteer. When Update finds
 * no ghost left, it refits both models on everything gathered, spawns the next generation and
 * resets the buffers to one seed row.
 */
using System;
using Accord;
using Accord.Math;
using Accord.Statistics.Models.Regression;
using Accord.Statistics.Models.Regression.Fitting;
using Accord.Statistics.Models.Regression.Linear;
using UnityEngine;

public class AIController : MonoBehaviour
{
    public GameObject GhostCreator;
    public GameObject Ghost;

    /// <summary>
    /// Counts finished generations; ghosts treat 0 as the first generation, which lives shorter and
    /// dies on wall contact.
    /// </summary>
    public int timesRessurect;
    public int n_pods;
    private float[][] POD_matrix;

    //Variaveis para decisão do propulsor
    private double[][] InpThrust;
    /// <summary>
    /// Steering rows have five columns: the thrust rows' four (left, front and right readings, then
    /// speed) plus the checkpoint direction. Row i of each input buffer is labelled by entry i of
    /// the matching output array.
    /// </summary>
    private double[][] InpSteer;
    private double[][] InpThrustAux;
    private double[][] InpSteerAux;
    private int[] OutThrust;
    private int[] OutSteer;
    private int[] OutThrustAux;
    private int[] OutSteerAux;
    private LogisticRegression decisionThrust;
    private LogisticRegression decisionSteer;

    /// <summary>
    /// Row counts of the thrust and steer buffers; they must match the buffer lengths, because the
    /// Set methods copy exactly that many old rows.
    /// </summary>
    public int dataSizeTh, dataSizeSt;

    //Variaveis para desempenho dos PODs
    private int nLaps;
    private float timeLap;

    void Start()
    {
        timesRessurect = 0;
        // Starts at -1, so the first SetNLaps call brings it to 0.
        nLaps = -1;
        timeLap = 0.0f;
        CarInstantiate();

        // Fitting settings used for every model here: at most 100 iterations and a small
        // regularization term.
        IterativeReweightedLeastSquares<LogisticRegression> irls = new IterativeReweightedLeastSquares<LogisticRegression>()
        {
            MaxIterations = 100,
            Regularization = 1e-6
        };

        IterativeReweightedLeastSquares<LogisticRegression> irls2 = new IterativeReweightedLeastSquares<LogisticRegression>()
        {
            MaxIterations = 100,
            Regularization = 1e-6
        };

        // Seed each buffer with one row, 0 to 3 labelled 1 for thrust and 0 to 4 labelled 0 for
        // steer, so both hold a row before any ghost adds to them.
        dataSizeSt = 1;
        dataSizeTh = 1;

        InpThrust = new double[dataSizeTh][];
        InpThrust[0] = new double[4];
        OutThrust = new int[1];
        OutThrust[0] = 1;

        InpSteer = new double[dataSizeSt][];
        InpSteer[0] = new double[5];
        OutSteer = new int[1];
        OutSteer[0] = 0;

        double[][] input = {
            new double[]{ 0.5, 10, 0.5, 65 }
        };


        double[][] input2 = {
            new double[]{ 0.5, 10, 0.5, 65, 1 }
        };

        int[] output = {
              1
        };

        int[] output2 = {
              0

        };



        // Learn a direction decision logistic regression model using the above data
        for (int i = 0; i < 4; i++)
        {
            InpThrust[0][i] = i;
        }

        for (int i = 0; i < 5; i++)
        {
            InpSteer[0][i] = i;
        }

        // These first models are fitted on the literal input and output arrays above, not on the
        // seed buffers.
        decisionThrust = irls.Learn(input, output);
        decisionSteer = irls2.Learn(input2, output2);
    }


    public int GetTimesRessurect()
    {
        return timesRessurect;
    }

    void Update()
    {
        timeLap += Time.deltaTime;
        // Destroyed ghosts drop out of this search once Unity removes them, so an empty result
        // means the whole generation is gone.
        GameObject[] currentGhosts = GameObject.FindGameObjectsWithTag("Ghost");
        if (currentGhosts.Length == 0) //Todos morreram
        {
            timesRessurect += 1;

            // Refit before the buffers are reset and before spawning, so the new ghosts read
            // models trained on this generation's rows.
            decisionThrust = this.DecisionThrust(InpThrust, OutThrust);
            decisionSteer = this.DecisionSteer(InpSteer, OutSteer);


            CarInstantiate();

            dataSizeSt = 1;
            dataSizeTh = 1;

            InpThrust = new double[dataSizeTh][];
            InpThrust[0] = new double[4];
            OutThrust = new int[1];
            OutThrust[0] = 1;

            InpSteer = new double[dataSizeSt][];
            InpSteer[0] = new double[5];
            OutSteer = new int[1];
            OutSteer[0] = 0;

            for (int i = 0; i < 4; i++)
            {
                InpThrust[0][i] = i;
            }

            for (int i = 0; i < 5; i++)
            {
                InpSteer[0][i] = i;
            }


        }
    }

    public LogisticRegression GetDecisionThrust()
    {
        return decisionThrust;
    }

    public LogisticRegression GetDecisionSteer()
    {
        return decisionSteer;
    }

    public float GetTimeLap()
    {
        return timeLap;
    }

    public void SetNLaps()
    {
        nLaps += 1;
    }

    public int GetNLaps()
    {
        return nLaps;
    }


    void CarInstantiate()
    {
        PODGenerator();

        // Each ghost gets its row right after Instantiate, before its Start or FixedUpdate runs.
        for (int i = 0; i < n_pods; i++)
        {
            GameObject ghost = Instantiate(this.Ghost, GhostCreator.transform.position, GhostCreator.transform.rotation);
            ghost.GetComponent<EnemyController1>().SetGhostParameters(POD_matrix[i]);
        }
    }

    void PODGenerator()
    {
        //velocity_max | trhust_max | reverse_thrust_max | angular_rotation_max | obstacle_safe_dist | random_number

        POD_matrix = new float[n_pods][];
        for (int i = 0; i < n_pods; i++)
        {
            // Every ghost gets the same first five values; index 5 is a random number in [0, 1]
            // and index 6 is 0.
            POD_matrix[i] = new float[] { 10.0f, 5.0f, 10.0f, 3.0f, 1.0f, UnityEngine.Random.value, 0 };
        }
    }

    /// <summary>
    /// Appends the first sizeTh rows of inputThrust and labels of outputThrust after the stored
    /// ones, copying columns 0 to 3 only. Old rows pass through InpThrustAux because InpThrust is
    /// replaced by a longer array. Example: with 1 stored row and sizeTh 3, result rows 1 to 3 come
    /// from inputThrust rows 0 to 2 and dataSizeTh becomes 4. With sizeTh 0 the arguments are never
    /// read, so null arrays pass.
    /// </summary>
    [SerializeField]
    public void SetInputThrust(double[][] inputThrust, int sizeTh, int[] outputThrust)
    {
        InpThrustAux = new double[dataSizeTh][];
        for (int i = 0; i < dataSizeTh; i++)
        {
            InpThrustAux[i] = new double[4];
            for (int j = 0; j < 4; j++)
            {
                InpThrustAux[i][j] = InpThrust[i][j];
            }
        }
        InpThrust = new double[dataSizeTh + sizeTh][];
        for (int i = 0; i < dataSizeTh; i++)
        {
            InpThrust[i] = new double[4];
            for (int j = 0; j < 4; j++)
            {
                InpThrust[i][j] = InpThrustAux[i][j];
            }
        }
        for (int i = dataSizeTh; i < dataSizeTh + sizeTh; i++)
        {
            InpThrust[i] = new double[4];
            for (int j = 0; j < 4; j++)
            {
                InpThrust[i][j] = inputThrust[i - dataSizeTh][j];
            }
        }

        OutThrustAux = new int[dataSizeTh];
        for (int i = 0; i < dataSizeTh; i++)
        {
            OutThrustAux[i] = OutThrust[i];
        }
        OutThrust = new int[dataSizeTh + sizeTh];
        for (int i = 0; i < dataSizeTh; i++)
        {
            OutThrust[i] = OutThrustAux[i];
        }
        for (int i = dataSizeTh; i < dataSizeTh + sizeTh; i++)
        {
            OutThrust[i] = outputThrust[i - dataSizeTh];
        }



        // Updated last, since every loop above uses the old count as the boundary between kept and
        // new rows.
        dataSizeTh = dataSizeTh + sizeTh;

    }


    /// <summary>
    /// Same append as SetInputThrust, with five columns per row.
    /// </summary>
    [SerializeField]
    public void SetInputSteer(double[][] inputSteer, int sizeSt, int[] outputSteer)
    {
        InpSteerAux = new double[dataSizeSt][];
        for (int i = 0; i < dataSizeSt; i++)
        {
            InpSteerAux[i] = new double[5];
            for (int j = 0; j < 5; j++)
            {
                InpSteerAux[i][j] = InpSteer[i][j];
            }
        }
        InpSteer = new double[dataSizeSt + sizeSt][];
        for (int i = 0; i < dataSizeSt; i++)
        {
            InpSteer[i] = new double[5];
            for (int j = 0; j < 5; j++)
            {
                InpSteer[i][j] = InpSteerAux[i][j];
            }
        }
        for (int i = dataSizeSt; i < dataSizeSt + sizeSt; i++)
        {
            InpSteer[i] = new double[5];
            for (int j = 0; j < 5; j++)
            {
                InpSteer[i][j] = inputSteer[i - dataSizeSt][j];
            }
        }

        OutSteerAux = new int[dataSizeSt];
        for (int i = 0; i < dataSizeSt; i++)
        {
            OutSteerAux[i] = OutSteer[i];
        }
        OutSteer = new int[dataSizeSt + sizeSt];
        for (int i = 0; i < dataSizeSt; i++)
        {
            OutSteer[i] = OutSteerAux[i];
        }
        for (int i = dataSizeSt; i < dataSizeSt + sizeSt; i++)
        {
            OutSteer[i] = outputSteer[i - dataSizeSt];
        }

        dataSizeSt = dataSizeSt + sizeSt;

    }


    /// <summary>
    /// A new learner per call, so each fit starts from scratch; inputs and outputs need equal
    /// length and four-column rows, matching what the ghosts pass to Decide.
    /// </summary>
    public LogisticRegression DecisionThrust(double[][] inputs, int[] outputs)
    {
        IterativeReweightedLeastSquares<LogisticRegression> irls = new IterativeReweightedLeastSquares<LogisticRegression>()
        {
            MaxIterations = 100,
            Regularization = 1e-6
        };

        return irls.Learn(inputs, outputs);
    }

    /// <summary>
    /// As DecisionThrust, for five-column steering rows.
    /// </summary>
    public LogisticRegression DecisionSteer(double[][] inputs, int[] outputs)
    {
        IterativeReweightedLeastSquares<LogisticRegression> irls = new IterativeReweightedLeastSquares<LogisticRegression>()
        {
            MaxIterations = 100,
            Regularization = 1e-6
        };

        return irls.Learn(inputs, outputs);
    }
}
