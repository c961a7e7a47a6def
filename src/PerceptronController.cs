/*
 * Implements a small, fully connected sigmoid network with no bias terms and trains it by gradient
 * descent. NeuroNet keeps layers of knots, with a layer of links between each pair of neighbouring
 * layers. Calculate runs the forward pass. Train sets the inputs, runs that pass, returns squared
 * errors and calls Correction, which adjusts weights from the output layer backwards using the
 * activations left in the knots. The MonoBehaviour Five builds a 3-2-1 net, trains it on eight
 * 3-bit cases, writes the latest error and all weights to a Text, and plots the error every ten
 * cycles on a LineRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sample: inputs needs an entry for each input knot, and expected one for each output knot.
/// </summary>
public class TrainingCase {

    public List<float> inputs;
    public List<float> expected;

    public TrainingCase(List<float> inp, List<float> exp) {
        inputs = inp;
        expected = exp;
    }
}

public class NeuronLink {
    public float WEIGHT = 0;
    public NeuronKnot FROM;
    public NeuronKnot TO;
}

public class NeuronKnot {
    public int ID;
    public List<NeuronLink> IN = new List<NeuronLink>();
    /// <summary>
    /// Holds only the last link GetLinks made from this knot, which is the link to the last knot of
    /// the next layer; Correction uses it as the knot's only downstream path.
    /// </summary>
    public NeuronLink OUT;
    public float VALUE = 0;
    /// <summary>
    /// The knot's backpropagated delta, read by the layer before it in Correction.
    /// </summary>
    public float lastWeightDelta;
    public NeuronKnot(int id) {
        this.ID = id;
    }
}

public class NeuroNet {
    public int[] inputs;
    public List<List<NeuronKnot>> knots = new List<List<NeuronKnot>>();
    public List<List<NeuronLink>> links = new List<List<NeuronLink>>();
    public float learning_rate = 1;

    public List<float> Calculate() {
        List<float> ret = new List<float>();

        for (int i = 0; i < links.Count; i++) {
            // The next layer is zeroed first because the links below add into VALUE.
            foreach (NeuronKnot k in knots[i + 1]) k.VALUE = 0;

            for (int l = 0; l < links[i].Count; l++) {
                NeuronLink link = links[i][l];
                link.TO.VALUE += link.FROM.VALUE * link.WEIGHT;
            }
            //next layer knots calculations

            for (int next = 0; next < knots[i + 1].Count; next++) {
                // Sigmoid is applied after all the weighted sums are in; input knots keep their
                // raw values.
                knots[i + 1][next].VALUE = Sigmoid(knots[i + 1][next].VALUE);
            }
        }

        for (int n = 0; n < knots[knots.Count - 1].Count; n++) {
            ret.Add(knots[knots.Count - 1][n].VALUE);
        }
        return ret;
    }

    public List<float> Train(List<float> inputs, List<float> expected) {
        SetInputKnots(inputs);
        List<float> actuals = Calculate();
        List<float> errors = new List<float>();
        // Errors are per output, squared but not averaged.
        for (int i = 0; i < actuals.Count; i++) {
            errors.Add(MSE(actuals[i], expected[i]));
        }
        // Correction relies on the knot VALUEs still holding this pass's activations.
        Correction(actuals, expected);

        return errors;
    }


    public string LogMSE(List<float> a, List<float> e, bool log) {
        string s = string.Empty;
        for (int i = 0; i < a.Count; i++) {
            s += "Out-" + i + " error = " + MSE(a[i], e[i]);
        }
        if (log) Debug.Log(s);
        return s;
    }

    public void Correction(List<float> actuals, List<float> expected) {

        float error = actuals[0] - expected[0];

        float delta = error * Derivative2(actuals[0]);

        int layerCounter = 0;
        // Walks the layers from the output back to layer 1; layerCounter 0 marks the output layer.
        for (int i = knots.Count - 1; i >= 1; i--) {
            for (int k = 0; k < knots[i].Count; k++) {
                NeuronKnot thisknot = knots[i][k];

                if (layerCounter == 0) {
                    error = actuals[k] - expected[k];
                    // For example, actual 0.8 and expected 1 give error -0.2, slope 0.8*0.2 = 0.16
                    // and delta -0.032. With an input of 1 and rate 0.1, the weight rises by
                    // 0.0032.
                    delta = error * Derivative2(actuals[k]);

                    thisknot.lastWeightDelta = delta;

                    foreach (NeuronLink inl in thisknot.IN) {
                        inl.WEIGHT = inl.WEIGHT - inl.FROM.VALUE * delta * learning_rate;

                    }
                } else {
                    // The hidden error uses the OUT weight, which the output pass above has
                    // already updated.
                    error = thisknot.OUT.WEIGHT * thisknot.OUT.TO.lastWeightDelta;
                    delta = error * Derivative2(thisknot.VALUE);
                    thisknot.lastWeightDelta = delta;

                    foreach (NeuronLink inl in thisknot.IN) {
                        inl.WEIGHT = inl.WEIGHT - inl.FROM.VALUE * delta * learning_rate;

                    }
                }
            }
            layerCounter++;
        }
    }


    /// <summary>
    /// Squared error of a single value; for example, 0.8 against 1 gives 0.04.
    /// </summary>
    public float MSE(float actual, float predict) {
        float error = actual - predict;
        return error * error;
    }


    public static float Sigmoid(float x) {
        return 1 / (1 + Mathf.Exp(-x));
    }

    /// <summary>
    /// Takes an activation already passed through Sigmoid, whereas Derivative takes the raw sum.
    /// </summary>
    public static float Derivative2(float sigmoid) {
        return sigmoid * (1 - sigmoid);
    }

    public static float Derivative(float x) {
        float f = Sigmoid(x);
        return f * (1 - f);
    }

    /// <summary>
    /// weights follow link creation order, target by target, and needs at least as many entries as
    /// there are links.
    /// </summary>
    public void SetLinkWeights(int linkLayer, List<float> weights) {
        for (int w = 0; w < links[linkLayer].Count; w++) {
            links[linkLayer][w].WEIGHT = weights[w];
        }
    }

    public void SetInputKnots(List<float> values) {
        for (int k = 0; k < knots[0].Count; k++) {
            knots[0][k].VALUE = values[k];
        }
    }
}

/// <summary>
/// Demo driver; t and lr are used without null checks.
/// </summary>
public class Five : MonoBehaviour {
    public UnityEngine.UI.Text t;
    public LineRenderer lr;
    public List<TrainingCase> cases = new List<TrainingCase>();


    /// <summary>
    /// Eight cases, one for each 3-bit input, each with one expected output.
    /// </summary>
    void SetCases() {
        cases = new List<TrainingCase>();
        cases.Add(new TrainingCase(new List<float>() { 0, 0, 0 }, new List<float>() { 0 }));
        cases.Add(new TrainingCase(new List<float>() { 0, 0, 1 }, new List<float>() { 1 }));
        cases.Add(new TrainingCase(new List<float>() { 0, 1, 0 }, new List<float>() { 0 }));
        cases.Add(new TrainingCase(new List<float>() { 0, 1, 1 }, new List<float>() { 0 }));
        cases.Add(new TrainingCase(new List<float>() { 1, 0, 0 }, new List<float>() { 1 }));
        cases.Add(new TrainingCase(new List<float>() { 1, 0, 1 }, new List<float>() { 1 }));
        cases.Add(new TrainingCase(new List<float>() { 1, 1, 0 }, new List<float>() { 0 }));
        cases.Add(new TrainingCase(new List<float>() { 1, 1, 1 }, new List<float>() { 1 }));
    }


    // Use this for initialization
    void Start() {
        SetCases();

        // Layers of 3, 2 and 1 knots give 6 and 2 links.
        NeuroNet net = CreateNeuroNet(3, 2, 1);
        // Only the input-to-hidden weights are randomized in [0,1); the hidden-to-output weights
        // start at 0.
        for (int w = 0; w < net.links[0].Count; w++) {
            net.links[0][w].WEIGHT = Random.Range(0, 1f);
        }

        // Train sets each case's inputs, so these values hold only until the first training step.
        net.SetInputKnots(new List<float>() { 1, 1, 0 });

        StartCoroutine(CalcProcess(net, 1000));
    }


    NeuroNet CreateNeuroNet(int s, int a, int r) {

        NeuroNet n = new NeuroNet();


        List<NeuronKnot> knots = new List<NeuronKnot>();
        for (int k = 0; k < s; k++) {
            NeuronKnot nk = new NeuronKnot(k);
            knots.Add(nk);
        }

        n.knots.Add(knots);

        // With zero, the hidden layer is left out and the inputs link straight to the outputs.
        if (a > 0) {
            List<NeuronKnot> knots2 = new List<NeuronKnot>();
            for (int k = 0; k < a; k++) {
                NeuronKnot nk = new NeuronKnot(k);
                knots2.Add(nk);
            }
            n.knots.Add(knots2);
        }


        List<NeuronKnot> knots3 = new List<NeuronKnot>();
        for (int k = 0; k < r; k++) {
            NeuronKnot nk = new NeuronKnot(k);
            knots3.Add(nk);
        }
        n.knots.Add(knots3);

        // Each link layer joins knots[nn] to knots[nn+1], matching the indexing in Calculate.
        for (int nn = 0; nn < n.knots.Count - 1; nn++) {
            n.links.Add(GetLinks(n.knots[nn], n.knots[nn + 1]));
        }

        return n;

    }

    /// <summary>
    /// Builds links target by target: for 3 to 2, links 0-2 feed target 0 and links 3-5 feed target
    /// 1.
    /// </summary>
    List<NeuronLink> GetLinks(List<NeuronKnot> from, List<NeuronKnot> to) {
        List<NeuronLink> links = new List<NeuronLink>();
        for (int i = 0; i < to.Count; i++) {
            for (int ii = 0; ii < from.Count; ii++) {

                NeuronLink l = new NeuronLink();
                l.FROM = from[ii];
                l.TO = to[i];

                // This is overwritten for each target, so OUT ends up as the link to the last
                // target.
                from[ii].OUT = l;
                to[i].IN.Add(l);

                links.Add(l);
            }
        }
        return links;
    }

    string LogWeights(NeuroNet net) {
        string ret = string.Empty;
        for (int l = 0; l < net.links.Count; l++) {
            ret += "LAYER-" + l + " " + net.links[l].Count + " links >>>" + "\n";
            for (int lnk = 0; lnk < net.links[l].Count; lnk++) {
                NeuronLink k = net.links[l][lnk];
                ret += "(" + k.FROM.ID + "-" + k.TO.ID + ") = " + k.WEIGHT + "\n";

            }
            ret += "------------" + "\n";

        }

        return ret;
    }

    IEnumerator CalcProcess(NeuroNet net, int cycles) {
        List<float> results = new List<float>();
        List<float> err = new List<float>();
        int mapScale = 10;
        net.learning_rate = 0.1f;

        // The cycles argument is replaced here, so every run trains 20000 passes.
        cycles = 20000;
        for (int i = 0; i < cycles; i++) {
            // Cases run in a fixed order, and err keeps only the last case's errors.
            for (int s = 0; s < cases.Count; s++) {
                err = net.Train(cases[s].inputs, cases[s].expected);

                t.text = err[0] + "\nCycle " + i;

            }
            t.text += "\n" + LogWeights(net);
            // Every tenth cycle the whole line is redrawn from all stored errors and the coroutine
            // yields, so ten cycles run per frame.
            if (i % mapScale == 0) {
                results.Add(err[0]);
                Vector3[] points = new Vector3[results.Count];

                for (int p = 0; p < results.Count; p++) {
                    // Points are spaced 0.02 apart in x, and y scales the error by 10; the 2000
                    // points reach about x 40.
                    points[p] = new Vector3(p * 0.02f, results[p] * 10f, 0);
                }

                lr.SetVertexCount(points.Length);
                lr.SetPositions(points);

                yield return null;
            }
        }
        yield return null;
    }
}
