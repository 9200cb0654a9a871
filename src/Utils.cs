using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public static class Utils
{
    /// <summary>
    /// Returns an index with chance proportional to its weight, or -1 when the weights sum to 0.
    /// Negative weights are not handled.
    /// </summary>
    public static int PickWeightedIndex(int[] weights)
    {
        // Sum up the weights
        int sum = 0;

        for (int i = 0; i < weights.Length; i++)
        {
            sum += weights[i];
        }

        // Nothing to pick from
        if (sum == 0)
            return -1;

        // Get a random number between 0 and the sum -1
        int random = Random.Range(0, sum);
        
        // Find the starting value and the weight at index 0
        int index = 0;
        int weightAccumulator = weights[index];
        
        // Ends while the sum is positive, because random is always below sum.
        while (random >= weightAccumulator)
        {
            // Increment index
            index++;

            weightAccumulator += weights[index];
        }

        return index;
    }

    public static int PickWeightedIndex(float[] weights)
    {
        // Sum up the weights
        float sum = 0;

        for (int i = 0; i < weights.Length; i++)
        {
            sum += weights[i];
        }

        // Nothing to pick from
        if (sum == 0)
            return -1;

        // Get a random number between 0 and the sum
        float random = Random.Range(0, sum);
        
        // Find the starting value and the weight at index 0
        int index = 0;
        float weightAccumulator = weights[index];
        
        while (random >= weightAccumulator && index < weights.Length - 1)
        {
            // Increment index
            index++;

            weightAccumulator += weights[index];
        }

        return index;
    }

    /// <summary>
    /// Returns a Bounds object includes all renderers in a signle MonoBehaviour and subsequent child renderers.
    /// </summary>
    public static Bounds GetHierarchyBounds(Transform parent)
    {
        // The box starts as a point at the parent's position, so that point is always inside the
        // result.
        Bounds bounds = new Bounds(parent.position, Vector3.zero);
        
        if (parent.GetComponent<Renderer>() != null)
            bounds.Encapsulate(parent.GetComponent<Renderer>().bounds);
        
        // Child renderers are added here, and then again by the recursive call, which covers
        // deeper levels.
        for (int i = 0; i < parent.childCount; i ++)
        {
            Transform child = parent.GetChild(i);
            if (child.GetComponent<Renderer>() != null)
            {
                bounds.Encapsulate(child.GetComponent<Renderer>().bounds);
            }

            bounds.Encapsulate(GetHierarchyBounds(child));
        }
        
        return bounds;
    }

    public static string MD5(string input)
    {
        // Use input string to calculate MD5 hash
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        // ASCII encoding turns every non-ASCII character into '?'. Strings that differ only there
        // hash the same.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // The output is 32 uppercase hexadecimal characters.
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }

    // Source is facing direction
    public static void LookAt(Transform source, Vector3 target)
    {
        Vector3 difference = target - source.position;

        // Turns the sprite so that its local +X axis points at the target, rotating only around Z.
        float rotation = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        source.eulerAngles = new Vector3(0, 0, rotation);
    }

    // Source is facing direction
    public static void LookAt(Transform source, Transform target)
    {
        LookAt(source, target.position);
    }
}
