// Unity エンジンの代役（スタンドイン）: このゲームが呼ぶメンバーだけを持ち、フレームの規則を再現する。
// 描画もデバイスもない。コンソールのホスト（example/）が Engine でシーンを組み立てて動かす。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // 全てのオブジェクトの基底
    public class Object
    {
        // 名前
        public string name;

        // 破棄済みか
        internal bool destroyed;

        // シーン移動で残すか
        internal bool keep;

        // 破棄されたオブジェクトは null と等しい
        public static bool operator ==(Object a, Object b)
        {
            bool alive_a = !ReferenceEquals(a, null) && !a.destroyed;
            bool alive_b = !ReferenceEquals(b, null) && !b.destroyed;
            return alive_a == alive_b && (!alive_a || ReferenceEquals(a, b));
        }

        // 破棄されたオブジェクトは null と等しい
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // オブジェクトの破棄
        public static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys objects at the end of the frame and calls OnDestroy,
            // this takes effect at once and calls no OnDestroy; children are destroyed before
            // their parent.
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(go);
            }
            else if (obj != null)
            {
                obj.destroyed = true;
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }

        // シーン移動で破棄しない
        public static void DontDestroyOnLoad(Object obj)
        {
            // Scene loading only checks this flag on GameObjects, so passing a component keeps
            // nothing here, unlike Unity, which keeps the component's GameObject.
            obj.keep = true;
        }

        // アクティブなオブジェクトから型で探す
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    // ゲームオブジェクト
    public sealed class GameObject : Object
    {
        // 付いているコンポーネント
        internal readonly List<Component> components = new List<Component>();

        // トランスフォーム
        public Transform transform { get; private set; }

        // 自身のアクティブ状態
        public bool activeSelf { get; private set; }

        // 親を含めたアクティブ状態
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // 生成
        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        // アクティブ切り替え
        public void SetActive(bool value)
        {
            // Unity also calls OnEnable and OnDisable when the active state changes; this stub
            // only runs pending Awake calls.
            activeSelf = value;
            Engine.AwakePending();
        }

        // コンポーネント追加（シリアライズされるフィールドは Unity と同じく空の値で埋める）
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            Engine.Serialize(component, 0);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.behaviours.Add(behaviour);
                Engine.AwakePending();
            }
            return component;
        }

        // コンポーネント取得
        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // 子を含めたコンポーネント取得
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        // 子を含めたコンポーネント全取得
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        // 全スクリプトのメソッドを名前で呼ぶ
        public void SendMessage(string methodName)
        {
            // A message that no script handles is silently skipped here, while Unity's default
            // SendMessage reports an error when there is no receiver.
            components.OfType<MonoBehaviour>().ToList().ForEach(b => Engine.Call(b, methodName));
        }
    }

    // コンポーネント
    public class Component : Object
    {
        // 付いているゲームオブジェクト
        public GameObject gameObject { get; internal set; }

        // トランスフォーム
        public Transform transform
        {
            get { return gameObject.transform; }
        }

        // コンポーネント取得
        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // 子を含めたコンポーネント取得
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        // 子を含めたコンポーネント全取得
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    // 親子関係と位置
    public sealed class Transform : Component, IEnumerable
    {
        // 子
        internal readonly List<Transform> children = new List<Transform>();

        // 親
        public Transform parent { get; private set; }

        // ローカル座標
        public Vector3 localPosition;

        // 親の設定
        public void SetParent(Transform value)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        // 子の列挙
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    // 有効無効のあるコンポーネント
    public class Behaviour : Component
    {
        // 有効か
        public bool enabled = true;
    }

    // スクリプトの基底
    public class MonoBehaviour : Behaviour
    {
        // Awake 済みか
        internal bool awoken;

        // Start 済みか
        internal bool started;

        // コルーチン開始（最初の yield まですぐ進む）
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        // 全コルーチン停止
        public void StopAllCoroutines()
        {
            Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(c => c.done = true);
        }
    }

    // コルーチン
    public sealed class Coroutine
    {
        // 持ち主
        internal readonly MonoBehaviour owner;

        // 入れ子の IEnumerator
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        // 待っているもの
        private object wait;

        // 再開できる時間
        private float resume;

        // yield したフレーム
        private int frame;

        // 終了したか
        internal bool done;

        // 生成
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // 再開できるか
        internal bool Ready
        {
            get
            {
                Coroutine other = wait as Coroutine;
                return Engine.frame > frame && Time.time >= resume && (other == null || other.done);
            }
        }

        // 次の yield まで進める
        internal void Run()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                WaitForSeconds seconds = top.Current as WaitForSeconds;
                wait = top.Current;
                resume = Time.time + (seconds != null ? seconds.seconds : 0f);
                frame = Engine.frame;
                return;
            }
            done = true;
        }
    }

    // 指定秒数待つ
    public sealed class WaitForSeconds
    {
        // 秒数
        internal readonly float seconds;

        // 生成
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // 描画するもの
    public class Renderer : Component
    {
        // 表示するか
        public bool enabled = true;
    }

    // スプライトの描画
    public class SpriteRenderer : Renderer
    {
        // 色
        public Color color = Color.white;
    }

    // 2D の当たり判定
    public class Collider2D : Behaviour
    {
    }

    // アニメーション（代役: length 秒で終わり、クリップのアニメーションイベントの代わりに onFinished を呼ぶ）
    public class Animation : MonoBehaviour
    {
        // クリップの長さ
        public float length = 1f;

        // 終了時のイベント
        public Events.UnityEvent onFinished;

        // 再生中か
        private bool isplaying;

        // 再生が終わる時間
        private float end;

        // 再生
        public void Play()
        {
            isplaying = true;
            end = Time.time + length;
        }

        // 終了の確認
        private void Update()
        {
            if (isplaying && Time.time >= end)
            {
                isplaying = false;
                onFinished.Invoke();
            }
        }
    }

    // アニメーター
    public class Animator : Behaviour
    {
    }

    // 色
    public struct Color
    {
        // 成分
        public float r, g, b, a;

        // 白
        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        // 黒
        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        // 生成
        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    // 3 次元ベクトル
    public struct Vector3
    {
        // 成分
        public float x, y, z;

        // 生成
        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        // 線形補間
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    // 数学関数
    public static class Mathf
    {
        // 0 から 1 に収める
        public static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }

        // 範囲に収める
        public static float Clamp(float value, float min, float max)
        {
            // Differs from Unity only when min > max: with min 5, max 1 and value 10 this gives 5,
            // while Unity checks min and then max and gives 1.
            return Math.Max(min, Math.Min(max, value));
        }

        // 線形補間
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    // 時間（代役: Engine がフレームごとに進める仮想時間）
    public static class Time
    {
        // 経過時間
        public static float time { get; internal set; }

        // フレームの時間
        public static float deltaTime { get; internal set; }

        // 起動からの実時間
        public static float realtimeSinceStartup
        {
            // Unity's realtimeSinceStartup is wall-clock time that time scale does not affect;
            // here it just returns the virtual game time.
            get { return time; }
        }
    }

    // 乱数
    public static class Random
    {
        // 乱数生成器
        private static readonly System.Random random = new System.Random();

        // 整数の乱数（max は含まない）
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    // ログ
    public static class Debug
    {
        // ログ出力
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // 保存データ（代役: ファイルに key=value で保存し、再起動しても残る）
    public static class PlayerPrefs
    {
        // 読み込んだ値
        private static Dictionary<string, int> values;

        // 値の一覧
        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(Engine.PrefsPath)
                        ? File.ReadAllLines(Engine.PrefsPath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        // 再読み込み
        internal static void Reload()
        {
            values = null;
        }

        // キーがあるか
        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        // 整数の取得
        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        // 整数の保存
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt writes the file at once, whereas Unity's PlayerPrefs writes to disk
            // only on Save or when the application quits.
            Save();
        }

        // ファイルへ保存
        private static void Save()
        {
            File.WriteAllLines(Engine.PrefsPath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    // 色の変換
    public static class ColorUtility
    {
        // "#RRGGBB" の読み取り
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = Color.white;
            int rgb;
            // Only the six-digit "#RRGGBB" form is accepted; Unity also accepts #RGB, #RGBA,
            // #RRGGBBAA and color names such as "red".
            if (html.Length != 7 || html[0] != '#' || !int.TryParse(html.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out rgb))
            {
                return false;
            }
            color = new Color((rgb >> 16) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
            return true;
        }
    }

    // テキストのリソース
    public class TextAsset : Object
    {
        // 中身
        public string text;
    }

    // リソース読み込み（代役: 出力先の Resources フォルダのファイル）
    public static class Resources
    {
        // 読み込み
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new T { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    // 入力（代役: ホストが軸の値を設定する）
    public static class Input
    {
        // 軸の値
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // 軸の値の取得
        public static float GetAxisRaw(string axisName)
        {
            float value;
            // An axis the host never set reads as 0 here; Unity throws an ArgumentException for an
            // axis that is not set up in the Input Manager.
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    // アプリケーション
    public static class Application
    {
        // ビルドにあるシーンか
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return Engine.scenes.ContainsKey(levelName);
        }
    }

    // シリアライズするフィールド
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // エディタでも動かす
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // インスペクター表示用属性の基底
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    // 起動時に呼ぶメソッド
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethod : Attribute
    {
        // 生成
        public RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType loadType)
        {
        }
    }

    // 起動時に呼ぶタイミング
    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad,
    }

    // エンジンのループ（代役専用: 起動、シーンの登録、フレームを進める）
    public static class Engine
    {
        // 保存データのファイル
        public static string PrefsPath = "PlayerPrefs.txt";

        // 1 フレームの時間
        public const float FrameTime = 1f / 30f;

        // フレーム番号
        internal static int frame;

        // シーンの組み立て
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // 全ゲームオブジェクト
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // 全スクリプト
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        // 全コルーチン
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // 読み込み待ちのシーン
        internal static string loading;

        // 今のシーン
        internal static string active = "";

        // シーンを組み立て中か
        private static bool building;

        // 起動: 状態を消し、[RuntimeInitializeOnLoadMethod] を全て呼ぶ
        public static void Boot()
        {
            objects.ToList().ForEach(Object.Destroy);
            behaviours.Clear();
            coroutines.Clear();
            scenes.Clear();
            Input.axes.Clear();
            loading = null;
            active = "";
            frame = 0;
            Time.time = 0f;
            PlayerPrefs.Reload();
            foreach (MethodInfo method in typeof(Engine).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethod)))
                {
                    method.Invoke(null, null);
                }
            }
        }

        // シーンの登録
        public static void Register(string scene, Action build)
        {
            scenes[scene] = build;
        }

        // 1 フレーム進める: Start、Update、コルーチン、最後にシーン読み込み
        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.destroyed || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                else if (!coroutine.done && coroutine.Ready)
                {
                    coroutine.Run();
                }
            }
            coroutines.RemoveAll(c => c.done);
            if (loading != null)
            {
                string scene = loading;
                loading = null;
                objects.Where(g => !g.keep && g.transform.parent == null).ToList().ForEach(Object.Destroy);
                behaviours.RemoveAll(b => b.destroyed);
                active = scene;
                Action build;
                if (scenes.TryGetValue(scene, out build))
                {
                    building = true;
                    build();
                    building = false;
                    AwakePending();
                }
            }
        }

        // 指定秒数フレームを進める
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2;
            while (Time.time < end)
            {
                Step();
            }
        }

        // アクティブになったスクリプトの Awake（シーン組み立て中は組み立て後）
        internal static void AwakePending()
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
        }

        // 名前でメソッドを呼ぶ（基底クラスの private も含む）
        internal static object Call(object target, string method)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    return info.Invoke(target, null);
                }
            }
            return null;
        }

        // シリアライザーと同じく、空のシリアライズ対象フィールドを空の値で埋める
        internal static void Serialize(object target, int depth)
        {
            for (Type type = target.GetType(); type != null && depth < 5; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ftype = field.FieldType;
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool fillable = ftype == typeof(string) || typeof(Events.UnityEvent).IsAssignableFrom(ftype)
                        || (ftype.IsClass && !ftype.IsAbstract && ftype.IsSerializable && !typeof(Object).IsAssignableFrom(ftype) && !typeof(Delegate).IsAssignableFrom(ftype));
                    if (!serialized || field.GetValue(target) != null || !fillable)
                    {
                        continue;
                    }
                    object value = ftype == typeof(string) ? "" : Activator.CreateInstance(ftype);
                    field.SetValue(target, value);
                    Serialize(value, depth + 1);
                }
            }
        }
    }

    namespace Events
    {
        // イベント
        [Serializable]
        public class UnityEvent
        {
            // 登録された関数
            private readonly List<Action> calls = new List<Action>();

            // 関数の登録
            public void AddListener(Action call)
            {
                calls.Add(call);
            }

            // 関数を全て解除
            public void RemoveAllListeners()
            {
                calls.Clear();
            }

            // 実行
            public void Invoke()
            {
                calls.ToList().ForEach(c => c());
            }
        }
    }

    namespace SceneManagement
    {
        // シーン
        public struct Scene
        {
            // シーン名
            public string name;
        }

        // シーン管理（読み込みはフレームの最後）
        public static class SceneManager
        {
            // シーン読み込み
            public static void LoadScene(string sceneName)
            {
                Engine.loading = sceneName;
            }

            // 今のシーン
            public static Scene GetActiveScene()
            {
                return new Scene { name = Engine.active };
            }
        }
    }

    namespace UI
    {
    }
}
