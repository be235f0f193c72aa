/*
 * Exercises the Solmevio pattern and utility pieces: a lazily created class singleton, a component
 * singleton that keeps only its first copy, coroutine trees built from CountNode components, and
 * the field scan that links fields to child objects by name. Each tree test goes through Tree,
 * which builds a Trees root with one Boot child whose CountNode components become that tree's
 * steps. The tests then advance frames through EngineHost. They read the outcome from the
 * callbacks, from the static run log, and from the "Count" value in the tree container.
 */
using System.Collections;
using System.Collections.Generic;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// An empty subclass, so the singleton base has a type of its own; only the first test below
/// touches it.
/// </summary>
public class LazySingleton : SingletonClass<LazySingleton>
{
}

public class LoadOnceSingleton : SingletonComponent<LoadOnceSingleton>
{
    protected override void Awake()
    {
        // Set before base.Awake runs, because the second-copy test expects that Awake to see the
        // flag and drop the later component.
        m_bLoadOnce = true;
        base.Awake();
    }
}

/// <summary>
/// Waits its frames, adds one to the context's "Count", then fails or succeeds.
/// </summary>
public class CountNode : BaseCoroutineNode
{
    /// <summary>
    /// Static and shared by every node in every test, so Tree clears it. Each node appends its
    /// entry before it reports success or failure, which means a failing node still leaves one
    /// entry.
    /// </summary>
    public static List<string> s_lRun = new List<string>();
    public int m_iFrames;
    public bool m_bFail;

    public override string[] InputContextVariables { get { return new[] { "Count" }; } }
    public override string[] OutputContextVariables { get { return new[] { "Count" }; } }
    public override string NodeDescription { get { return "counts"; } }

    /// <summary>
    /// Yields null m_iFrames times before doing its work. With m_iFrames 3, the count and the
    /// report come after three frame waits. With 0, they come on the first run, with no wait.
    /// </summary>
    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
    {
        for (int i = 0; i < m_iFrames; i++)
        {
            yield return null;
        }
        // The entry joins the GameObject name and the frame count, so a node on Boot with 3 frames
        // logs "Boot3".
        s_lRun.Add(name + m_iFrames);
        // Reads Count and writes it back plus one. Three successful nodes end at 3, as the
        // ordering test checks, so the first read gives 0.
        InjectInContext(pContext, "Count", pContext.GetValue<int>("Count") + 1);
        if (m_bFail)
        {
            dNotifyFailure("failed");
        }
        else
        {
            dNotifySuccess("done");
        }
    }
}

/// <summary>
/// The scan fills Title from a child named Title, and fills Items from children named Items[0],
/// Items[1] in index order.
/// </summary>
public class AutoPanel : AutoReferenceMonoBehaviour
{
    public Transform Title;
    public GameObject[] Items;
    /// <summary>
    /// Left out of the scan, so a child named Skip leaves this field null.
    /// </summary>
    [IgnoreAutoReference]
    public Transform Skip;
}

public class FrameworkTests
{
    [Fact]
    public void SingletonClass_creates_one_instance_on_first_use()
    {
        // Must come before any use of Instance, because the first access creates the instance.
        Assert.False(LazySingleton.HasInstance());
        Assert.Same(LazySingleton.Instance, LazySingleton.GetInstance());
        Assert.True(LazySingleton.HasInstance());
    }

    [Fact]
    public void SingletonComponent_with_load_once_removes_a_second_copy()
    {
        EngineHost.Reset();
        LoadOnceSingleton pFirst = new GameObject("A").AddComponent<LoadOnceSingleton>();
        LoadOnceSingleton pSecond = new GameObject("B").AddComponent<LoadOnceSingleton>();
        // A single step lets both components wake. Afterwards the second component compares equal
        // to null, as a destroyed Unity object does, while its GameObject B can still be found.
        EngineHost.Step(0.02f);

        Assert.Same(pFirst, LoadOnceSingleton.Instance);
        Assert.True(pSecond == null);
        Assert.True(GameObject.Find("B") != null);
    }

    /// <summary>
    /// The CountNode arguments only carry settings. Their frame and fail values are copied onto new
    /// components added to Boot, in argument order, and that order is the order the tree runs them.
    /// The tree component goes on the root after Boot and its nodes exist.
    /// </summary>
    private static RenrenorCoroutineTrees Tree(params CountNode[] vNodes)
    {
        EngineHost.Reset();
        // Without this, entries left from an earlier test would stay in the log that the asserts
        // compare.
        CountNode.s_lRun.Clear();
        GameObject pRoot = new GameObject("Trees");
        GameObject pTree = new GameObject("Boot");
        pTree.transform.SetParent(pRoot.transform);
        foreach (CountNode pSpec in vNodes)
        {
            CountNode pNode = pTree.AddComponent<CountNode>();
            pNode.m_iFrames = pSpec.m_iFrames;
            pNode.m_bFail = pSpec.m_bFail;
        }
        return pRoot.AddComponent<RenrenorCoroutineTrees>();
    }

    [Fact]
    public void A_tree_runs_its_nodes_in_order_sharing_one_context()
    {
        // Nodes wait 3, 0 and 1 frames, so the log reads Boot3, Boot0, Boot1. Ten frames is enough
        // for all of them to finish.
        RenrenorCoroutineTrees pTrees = Tree(new CountNode { m_iFrames = 3 }, new CountNode { m_iFrames = 0 }, new CountNode { m_iFrames = 1 });
        string sResult = null;
        pTrees.ExecuteTree("Boot", "test", () => sResult = "ok", () => sResult = "fail");
        // Checked right after the call, before any frame has run: the tree already counts as
        // executing.
        Assert.True(pTrees.IsTreeExecuting("Boot"));
        EngineHost.RunFrames(10, 0.02f);

        Assert.Equal("ok", sResult);
        Assert.Equal(new[] { "Boot3", "Boot0", "Boot1" }, CountNode.s_lRun);
        Assert.Equal(3, pTrees.GetTreeContainer().GetValue<int>("Count"));
        Assert.False(pTrees.IsTreeExecuting("Boot"));
    }

    [Fact]
    public void A_failing_node_ends_the_tree_in_the_failure_callback()
    {
        // The first node fails after one frame, so the second never runs and the log keeps a
        // single entry.
        RenrenorCoroutineTrees pTrees = Tree(new CountNode { m_iFrames = 1, m_bFail = true }, new CountNode());
        string sResult = null;
        pTrees.ExecuteTree("Boot", "test", () => sResult = "ok", () => sResult = "fail");
        EngineHost.RunFrames(5, 0.02f);
        Assert.Equal("fail", sResult);
        Assert.Single(CountNode.s_lRun);

        // Asking for a tree name that does not exist reaches the failure callback at once, with no
        // frame stepped.
        pTrees.ExecuteTree("Missing", "test", () => sResult = "ok", () => sResult = "missing");
        Assert.Equal("missing", sResult);
    }

    [Fact]
    public void An_interrupted_tree_stops_without_callbacks()
    {
        RenrenorCoroutineTrees pTrees = Tree(new CountNode { m_iFrames = 5 }, new CountNode());
        string sResult = null;
        pTrees.ExecuteTree("Boot", "test", () => sResult = "ok", () => sResult = "fail");
        // The interrupt lands two frames into the first node's five-frame wait. No node reaches
        // its log line and neither callback fires.
        EngineHost.RunFrames(2, 0.02f);
        pTrees.InterruptTreeExecution("Boot");
        EngineHost.RunFrames(10, 0.02f);

        Assert.Null(sResult);
        Assert.Empty(CountNode.s_lRun);
        Assert.False(pTrees.IsTreeExecuting("Boot"));
    }

    [Fact]
    public void The_auto_reference_scan_fills_fields_from_children_and_the_inverse_scan_renames()
    {
        EngineHost.Reset();
        AutoPanel pPanel = new GameObject("Panel").AddComponent<AutoPanel>();
        // Items[1] is added before Items[0], so the array order checked below comes from the index
        // in the name, not from child order.
        foreach (string sName in new[] { "Title", "Items[1]", "Items[0]", "Skip" })
        {
            new GameObject(sName).transform.SetParent(pPanel.transform);
        }

        RenrenorMonoBehaviourUtility.ScanFieldReferences(pPanel);
        Assert.Equal("Title", pPanel.Title.name);
        Assert.Equal(new[] { "Items[0]", "Items[1]" }, System.Array.ConvertAll(pPanel.Items, g => g.name));
        Assert.Null(pPanel.Skip);
        Transform pOwn = new GameObject("Own").transform;
        pPanel.Title = pOwn;
        // A plain rescan keeps a field that is already set; passing true overwrites it with the
        // matching child.
        RenrenorMonoBehaviourUtility.ScanFieldReferences(pPanel);
        Assert.Same(pOwn, pPanel.Title);
        RenrenorMonoBehaviourUtility.ScanFieldReferences(pPanel, true);
        Assert.Equal("Title", pPanel.Title.name);

        // The inverse scan goes the other way and renames objects to match the fields. The renamed
        // Title object gets its name back, and the swapped Items entries are renamed after their
        // new positions.
        pPanel.Title.name = "Header";
        pPanel.Items = new[] { pPanel.Items[1], pPanel.Items[0] };
        RenrenorMonoBehaviourUtility.ScanFieldReferencesInverse(pPanel);
        Assert.Equal("Title", pPanel.Title.name);
        Assert.Equal("Items[0]", pPanel.Items[0].name);
        Assert.Equal("Items[1]", pPanel.Items[1].name);
    }
}
