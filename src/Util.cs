/*
 * Converts configuration strings into dictionaries, nested lists, vectors and colors, and supplies
 * small UI, random and text helpers. Most parsers split first on '|' (splitStrs[1]) into groups,
 * then on ',' (splitStrs[0]) into fields. The derived parsers, such as the Vector3, first-element
 * and weighted-random ones, build on ParseStringToFloatArray or ParseStringToIntArray. Number
 * parsing mostly uses TryParse, so an unreadable field becomes 0 rather than failing. The same
 * splitStrs array is read by Extensions.AddChildComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public static class Util
{
    public static Dictionary<int, string> ParseStringToIntStringDictionary(string str)
    {
        Dictionary<int, string> dict = new Dictionary<int, string>();
        // An empty or null string yields an empty dictionary. Otherwise each '|' group must hold a
        // ',' so that entry[1] exists, an unparsable key becomes 0, and a repeated key makes
        // Dictionary.Add throw. Example: "1,a|2,b" gives {1: a, 2: b}.
        if (str == "" || str == null)
        {
            return dict;
        }
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            string[] entry = items[i].Split(splitStrs[0]);
            int.TryParse(entry[0], out int key);
            dict.Add(key, entry[1]);
        }
        return dict;
    }
    
    public static Dictionary<int, int> ParseStringToIntIntDictionary(string str)
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        if (str == "" || str == null)
        {
            return dict;
        }
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            string[] entry = items[i].Split(splitStrs[0]);
            int.TryParse(entry[0], out int key);
            // Same layout as the int-to-string parser; a value that fails to parse is stored as 0,
            // so "3,x" gives {3: 0}.
            int value = 0;
            int.TryParse(entry[1], out value);
            dict.Add(key, value);
        }
        return dict;
    }
    
    public static Dictionary<string, string> ParseStringToStringStringDictionary(string str)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        if (str == "" || str == null)
        {
            return dict;
        }
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            string[] entry = items[i].Split(splitStrs[0]);
            // Keys stay as text and any fields after the second are ignored, so "hp,10,20" gives
            // {hp: 10}.
            dict.Add(entry[0], entry[1]);
        }
        return dict;
    }

    public static List<List<float>> ParseStringToFloatArray(string str)
    {
        List<List<float>> list = new List<List<float>>();
        if (str == "" || str == null)
        {
            return list;
        }
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            // Adds one inner list per '|' group, filled in field order with 0 for any field that
            // is not a float; "1,2.5|x" gives [[1, 2.5], [0]].
            list.Add(new List<float>());
            string[] entry = items[i].Split(splitStrs[0]);
            for (int j = 0; j < entry.Length; j++)
            {
                float.TryParse(entry[j], out float value);
                list[i].Add(value);
            }
        }
        return list;
    }

    public static List<Vector3> ParseStringToVector3List(string str)
    {
        List<List<float>> tempList = ParseStringToFloatArray(str);
        List<Vector3> list = new List<Vector3>();
        foreach (var item in tempList)
        {
            // Each group needs at least three fields; any beyond the third are dropped.
            list.Add(new Vector3(item[0], item[1], item[2]));
        }
        return list;
    }
    
    public static Vector3 ParseStringToVector3(string str)
    {
        List<List<float>> tempList = ParseStringToFloatArray(str);
        // Reads the first field of each of the first three groups, so the expected form is
        // "x|y|z"; for example, "1|2|3" gives (1, 2, 3).
        return new Vector3(tempList[0][0], tempList[1][0], tempList[2][0]);
    }

    /// <summary>
    /// 转成dict key-min max
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static Dictionary<int, Vector3> ParseStringToVector3Dict(string str)
    {
        List<List<float>> tempList = ParseStringToFloatArray(str);
        Dictionary<int, Vector3> dict = new Dictionary<int, Vector3>();
        foreach (var item in tempList)
        {
            // Each group is id,a,b,c: the first field is truncated to the int key and the next
            // three form the vector, so "7,1,2,3" gives {7: (1, 2, 3)}. A repeated id throws from
            // Dictionary.Add.
            dict.Add((int)item[0], new Vector3(item[1], item[2], item[3]));
        }
        return dict;
    }

    public static List<float> Parse1stFloatArray(string str)
    {
        List<float> list = new List<float>();
        var val = ParseStringToFloatArray(str);
        foreach (var item in val)
        {
            // Keeps only the first field of every group: "1,9|2,8" gives [1, 2].
            list.Add(item[0]);
        }
        return list;
    }

    public static List<int> Parse1stIntArray(string str)
    {
        List<int> list = new List<int>();
        // ParseStringToIntArray has no empty check, so an empty string comes back as one group
        // holding 0 and this returns [0].
        var val = ParseStringToIntArray(str);
        foreach (var item in val)
        {
            list.Add(item[0]);
        }
        return list;
    }

    public static List<int> ParseIntArray(string str)
    {
        // Only the first '|' group is kept, copied into a new list: "1,2|3" gives [1, 2].
        return new List<int>(ParseStringToIntArray(str)[0]);
    }

    public static List<float> ParseFloatArray(string str)
    {
        // For an empty or null string the float parser returns no groups, so the input must hold
        // at least one group for [0] to exist.
        return new List<float>(ParseStringToFloatArray(str)[0]);
    }

    public static List<List<int>> ParseStringToIntArray(string str)
    {
        List<List<int>> array = new List<List<int>>();
        // str must not be null. An empty string still yields one group containing 0, because a
        // failed TryParse adds 0.
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(new List<int>());
            string[] temp = items[i].Split(splitStrs[0]);
            for (int j = 0; j < temp.Length; j++)
            {
                int.TryParse(temp[j], out int value);
                array[i].Add(value);
            }
        }
        return array;
    }

    /// <summary>
    /// 根据不同的separator 返回不同的嵌套list
    /// </summary>
    /// <param name="str"></param>
    /// <param name="split"></param>
    /// <returns>The string to int lists.</returns>
    public static List<List<int>> ParseStringToIntLists(string str, char split)
    {
        List<List<int>> array = new List<List<int>>();
        // Only the outer separator is chosen by the caller; the inner one stays ','.
        string[] items = str.Split(split);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(new List<int>());
            string[] temp = items[i].Split(splitStrs[0]);
            for (int j = 0; j < temp.Length; j++)
            {
                int.TryParse(temp[j], out int value);
                array[i].Add(value);
            }
        }
        return array;
    }

    public static List<List<string>> ParseStringToStringArray(string str)
    {
        List<List<string>> array = new List<List<string>>();
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(new List<string>());
            // Fields are kept as strings, unchanged and including empty ones: "a,,b" gives [a, "",
            // b] in one group.
            string[] temp = items[i].Split(splitStrs[0]);
            for (int j = 0; j < temp.Length; j++)
            {
                array[i].Add(temp[j]);
            }
        }
        return array;
    }

    /// <summary>
    /// 返回一个Random list
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<int> ParseListsToIntList(string str)
    {
        // Each group's third field is its weight. Example "1,10,30|2,20,70": the sum is 100; a
        // draw of 45 is not below 30, so it becomes 15, which is below 70, and [2, 20, 70] is
        // returned. When the weights sum to 0, the int Random.Range returns 0, nothing matches,
        // index stays 0 and the first group is returned.
        List<List<int>> list = ParseStringToIntArray(str);
        int sum = 0;
        foreach (var item in list)
        {
            sum += item[2];
        }
        int random = UnityEngine.Random.Range(0, sum);
        int index = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (random < list[i][2])
            {
                index = i;
                break;
            }
            else
            {
                random -= list[i][2];
            }
        }
        return new List<int>(list[index]);
    }

    public static List<string> ParseStringToStringList(string str)
    {
        List<string> array = new List<string>();
        // Splits on ',' only; no trimming or empty-entry removal is done.
        string[] items = str.Split(splitStrs[0]);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(items[i]);
        }
        return array;
    }

    public static List<int> ParseStringToIntList(string str)
    {
        List<int> list = new List<int>();
        string[] items = str.Split(splitStrs[0]);
        foreach (var item in items)
        {
            // Fields that are not integers are skipped rather than stored as 0, so "1,x,3" gives
            // [1, 3].
            if (int.TryParse(item, out int val))
            {
                list.Add(val);
            }
        }
        return list;
    }
    
    public static List<int> ParseStringToIntList(string str, char split)
    {
        List<int> list = new List<int>();
        string[] items = str.Split(split);
        for (int i = 0; i < items.Length; i++)
        {
            // Convert.ToInt32 throws on a field that is not an integer, unlike the single-argument
            // overload, which skips it.
            list.Add(System.Convert.ToInt32(items[i]));
        }
        return list;
    }
    
    public static List<string> ParseStringToStringLists(string str)
    {
        List<string> array = new List<string>();
        // Splits on '|' into whole groups without splitting the fields inside them.
        string[] items = str.Split(splitStrs[1]);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(items[i]);
        }
        return array;
    }
    
    public static List<string> ParseStringToStringLists(string str, char split)
    {
        List<string> array = new List<string>();
        string[] items = str.Split(split);
        for (int i = 0; i < items.Length; i++)
        {
            array.Add(items[i]);
        }
        return array;
    }

    //解析"(0.5,0.5)"->Vector2(0.5f,0.5f)
    public static Vector2 ParseStringToVector2(string originalstr)
    {
        // splitStrs[3] and [4] are '(' and ')', so the brackets are stripped before splitting on
        // ','. float.Parse throws if either part is not a number.
        originalstr = originalstr.Replace(splitStrs[3].ToString(), "").Replace(splitStrs[4].ToString(), "");
        string[] strarray = originalstr.Split(splitStrs[0]);
        return new Vector2(float.Parse(strarray[0]), float.Parse(strarray[1]));
    }

    //解析"(255,255,255,255)"->Color(1,1,1,1)
    public static Color ParseStringToColor(string originalstr)
    {
        originalstr = originalstr.Replace(splitStrs[3].ToString(), "").Replace(splitStrs[4].ToString(), "");
        // Needs all four parts, alpha included: "(255,128,0,255)" gives about (1, 0.5, 0, 1).
        string[] strarray = originalstr.Split(splitStrs[0]);
        // Each part is scaled from 0-255 to 0-1.
        return new Color(float.Parse(strarray[0]) / 255f, float.Parse(strarray[1]) / 255f, float.Parse(strarray[2]) / 255f, float.Parse(strarray[3]) / 255f);
    }

    public static float Range()
    {
        // The int Range excludes 100, so the result is one of 0.00, 0.01 ... 0.99 and never 1.
        return UnityEngine.Random.Range(0, 100) / 100f;
    }

    public static Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
    {
        Vector2 v2;
        // The vector is passed as a screen point. The camera must be null for an overlay canvas
        // and the canvas camera otherwise, and the result is local to the canvas RectTransform.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world,
            canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera, out v2);
        return v2;
    }

    private static Material grayMat;

    private static Material GrayMat
    {
        get
        {
            // Loaded once from Resources and cached; if the load fails the field stays null and
            // the next access tries again.
            if (grayMat == null)
            {
                grayMat = Resources.Load<Material>("Materials/Gray");
            }
            return grayMat;
        }
    }

    public static void GrayImg(Transform target, bool flag)
    {
        if (target != null)
        {
            Image[] imgs = target.GetComponentsInChildren<Image>(target);
            Material mat = null;
            if (flag)
            {
                // When flag is false, mat stays null, and assigning null to Image.material puts
                // back the default UI material.
                mat = GrayMat;
            }
            foreach (var item in imgs)
            {
                item.material = mat;
            }
        }
    }

    /// <summary>
    /// 将trans下隐藏，初始化几个rank
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="rankCnt"></param>
    public static void ShowRanks(Transform trans, int rankCnt)
    {
        if (trans != null)
        {
            // All children are hidden first, so any existing entry beyond rankCnt stays hidden.
            // Entries 0 to rankCnt - 1 are then found by name, cloned from the first child when
            // missing, and shown. The first child is the template whatever its name, so trans
            // needs at least one child.
            foreach (var item in trans)
            {
                ((Transform)item).gameObject.SetActive(false);
            }
            Transform template = trans.GetChild(0);
            if (template != null)
            {
                for (int i = 0; i < rankCnt; i++)
                {
                    Transform item = trans.Find(i.ToString());
                    if (item == null)
                    {
                        item = GameObject.Instantiate(template, trans);
                        item.name = i.ToString();
                    }
                    item.gameObject.SetActive(true);
                }
            }
        }
    }

    public static int GetIntFromString(string str)
    {
        int num = 0;
        // The pattern matches a run of digits with an optional decimal part and the first match is
        // used, so "Lv12 x3" gives 12; with no digits the result is 0.
        Regex reg = new Regex(@"\d+\.?\d*");
        if (reg.IsMatch(str))
        {
            MatchCollection res = reg.Matches(str);
            num = Convert.ToInt32(res.Count > 0 ? res[0].ToString() : "");
        }
        return num;
    }

    public static float GetFloatFromString(string str)
    {
        float num = 0;
        Regex reg = new Regex(@"\d+\.?\d*");
        if (reg.IsMatch(str))
        {
            MatchCollection res = reg.Matches(str);
            num = Convert.ToSingle(res.Count > 0 ? res[0].ToString() : "");
        }
        return num;
    }

    public static string AddValueToString(string str, int val, int addVal)
    {
        // Every numeric run in str is replaced by val + addVal, not only the first: "Atk 5" with
        // val 5 and addVal 2 gives "Atk 7".
        return Regex.Replace(str, @"\d+\.?\d*", (val + addVal).ToString());
    }

    public static string AddValueToString(string str, float val, float addVal)
    {
        return Regex.Replace(str, @"\d+\.?\d*", (val + addVal).ToString());
    }
    
    /// <summary>
    /// Separators by index: 0 ',' between fields, 1 '|' between groups, 3 '(' and 4 ')' brackets, 5
    /// '.' between type-name segments.
    /// </summary>
    public static char[] splitStrs = { ',', '|', '&', '(', ')', '.', '/' };

    /// <summary>
    /// 设置图标
    /// </summary>
    /// <param name="iconTran"></param>
    /// <param name="path"></param>
    /// <param name="setNative"></param>
    public static void SetImage(Transform iconTran, string path, bool setNative = true)
    {
        // The icon object is shown only when the sprite loaded, so a path that loads nothing hides
        // it. A null transform or empty path only logs.
        if (iconTran != null && !string.IsNullOrEmpty(path))
        {
            var img = iconTran.GetComponent<Image>();
            if (img != null)
            {
                Sprite sprite = Resources.Load<Sprite>(path);
                if (sprite != null)
                {
                    img.sprite = sprite;
                    if (setNative)
                    {
                        img.SetNativeSize();
                    }
                }
                iconTran.gameObject.SetActive(sprite != null);
            }
        }
        else
        {
            Debug.Log("SetImage iconTran is null or path is null");
        }
    }
    
    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="iconTran"></param>
    /// <param name="sprite"></param>
    /// <param name="setNative"></param>
    public static void SetImage(Transform iconTran, Sprite sprite, bool setNative = true)
    {
        // A null sprite hides the icon object and leaves the previous sprite on the Image.
        if (iconTran != null)
        {
            var img = iconTran.GetComponent<Image>();
            if (img != null)
            {
                if (sprite != null)
                {
                    img.sprite = sprite;
                    if (setNative)
                    {
                        img.SetNativeSize();
                    }
                }
                iconTran.gameObject.SetActive(sprite != null);
            }
        }
    }
    
    public static string StringBuilder(params object[] args)
    {
        string targetStr = string.Empty;
        // Null or empty args give an empty string; each argument is appended in its string form.
        if (args != null && args.Length > 0)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var item in args)
            {
                sb.Append(item);
                targetStr = sb.ToString();
            }
        }
        return targetStr;
    }
    
    /// <summary>
    /// 将时长(秒)转换为00:00格式
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetTimeString(int time)
    {
        // 125 seconds gives "02:05". The {0:00} format pads to two digits but does not cap, so
        // 6000 seconds gives "100:00".
        int min = time / 60;
        int sec = time % 60;
        return StringBuilder(string.Format("{0:00}", min), ":", string.Format("{0:00}", sec));
    }
    
        /// <summary>
    /// 提高特效的图层
    /// </summary>
    /// <param name="count"></param>
    /// <param name="effect"></param>
    public static void ChangeEffectLayer(int count, GameObject effect)
    {
        if (effect)
        {
            // GetComponentsInChildren without arguments skips inactive objects, so renderers under
            // disabled children keep their order; a negative count lowers the order.
            foreach (var item in effect.GetComponentsInChildren<ParticleSystemRenderer>())
            {
                item.sortingOrder += count;
            }
            foreach (var item in effect.GetComponentsInChildren<MeshRenderer>())
            {
                item.sortingOrder += count;
            }
        }
    }
    
    /// <summary>
    /// 随机获取到配置表中随机值
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<int> ReturnStringToIntList(string str)
    {
        // Uses the same weighted pick as ParseListsToIntList, but when no group is chosen, as with
        // a weight sum of 0, it returns null instead of the first group.
        List<List<int>> list = ParseStringToIntArray(str);
        int sum = 0;
        foreach (var item in list)
        {
            sum += item[2];
        }
        int random = UnityEngine.Random.Range(0, sum);
        for (int i = 0; i < list.Count; i++)
        {
            if (random < list[i][2])
            {
                return new List<int>(list[i]);
            }
            else
            {
                random -= list[i][2];
            }
        }
        return null;
    }
    
    public enum StageType
    {
        normal,
        hard,
        abyss,
    }
    
    /// <summary>
    /// The explicit values keep the ints for these types fixed even if the members are reordered.
    /// </summary>
    public enum MonsterType
    {
        normal = 0,
        elite = 1,
        leader = 2,
    }
}
