// Stand-in for Accord.NET's Accord.Statistics, which NuGet does not serve here: a small working
// logistic regression and its iteratively reweighted least squares (Newton) trainer, with only the
// members that the game's scripts call. The other namespaces the scripts name are here, empty.
using System.Linq;

namespace Accord.Math
{
}

namespace Accord.Statistics.Models.Regression.Linear
{
}

namespace Accord.Statistics.Models.Regression
{
    /// <summary>
    /// P(true | x) = 1 / (1 + e^-(Intercept + Weights . x)).
    /// </summary>
    public class LogisticRegression
    {
        public double Intercept;
        public double[] Weights;

        internal double Probability(double[] input)
        {
            double score = Intercept;
            for (int j = 0; j < Weights.Length; j++)
            {
                score += Weights[j] * input[j];
            }
            return 1 / (1 + System.Math.Exp(-score));
        }

        /// <summary>
        /// True for each row whose probability is above 0.5.
        /// </summary>
        public bool[] Decide(double[][] input)
        {
            return input.Select(row => Probability(row) > 0.5).ToArray();
        }
    }
}

namespace Accord.Statistics.Models.Regression.Fitting
{
    /// <summary>
    /// Fits an intercept and one weight a column by Newton steps, with Regularization added to the
    /// Hessian's diagonal; it stops after MaxIterations or once a step is negligible.
    /// </summary>
    public class IterativeReweightedLeastSquares<TModel> where TModel : LogisticRegression, new()
    {
        public int MaxIterations { get; set; } = 100;
        public double Regularization { get; set; }

        /// <param name="x">One row a sample.</param>
        /// <param name="y">Each sample's label, 0 or 1.</param>
        public TModel Learn(double[][] x, int[] y)
        {
            int k = x[0].Length + 1;
            TModel model = new TModel { Weights = new double[k - 1] };
            for (int iteration = 0; iteration < MaxIterations; iteration++)
            {
                double[] gradient = new double[k];
                double[,] hessian = new double[k, k];
                for (int i = 0; i < x.Length; i++)
                {
                    double p = model.Probability(x[i]);
                    for (int a = 0; a < k; a++)
                    {
                        double xa = a == 0 ? 1 : x[i][a - 1];
                        gradient[a] += (y[i] - p) * xa;
                        for (int b = 0; b < k; b++)
                        {
                            hessian[a, b] += p * (1 - p) * xa * (b == 0 ? 1 : x[i][b - 1]);
                        }
                    }
                }
                for (int a = 0; a < k; a++)
                {
                    hessian[a, a] += Regularization;
                }
                double[] step = Solve(hessian, gradient);
                if (step.Any(s => double.IsNaN(s) || double.IsInfinity(s)))
                {
                    break;
                }
                model.Intercept += step[0];
                for (int a = 1; a < k; a++)
                {
                    model.Weights[a - 1] += step[a];
                }
                if (step.Max(System.Math.Abs) < 1e-10)
                {
                    break;
                }
            }
            return model;
        }

        /// <summary>
        /// Solves a x = b by Gaussian elimination with partial pivoting.
        /// </summary>
        static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            for (int c = 0; c < n; c++)
            {
                int pivot = Enumerable.Range(c, n - c).OrderByDescending(r => System.Math.Abs(a[r, c])).First();
                for (int j = 0; j < n; j++)
                {
                    (a[c, j], a[pivot, j]) = (a[pivot, j], a[c, j]);
                }
                (b[c], b[pivot]) = (b[pivot], b[c]);
                for (int r = c + 1; r < n; r++)
                {
                    double f = a[r, c] / a[c, c];
                    for (int j = c; j < n; j++)
                    {
                        a[r, j] -= f * a[c, j];
                    }
                    b[r] -= f * b[c];
                }
            }
            double[] x = new double[n];
            for (int r = n - 1; r >= 0; r--)
            {
                double sum = b[r];
                for (int j = r + 1; j < n; j++)
                {
                    sum -= a[r, j] * x[j];
                }
                x[r] = sum / a[r, r];
            }
            return x;
        }
    }
}
