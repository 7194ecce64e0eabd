/*
 * Checks how Tree spreads a check state between a folder and its nodes. With Futures holding ES
 * and NQ, checking ES alone leaves Futures Indeterminate. Checking Futures checks NQ as well, and
 * unchecking both nodes unchecks Futures.
 */
using System.Collections.Generic;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.PresentationLayer.Renderers.Tree;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TreeTests
    {
        [Fact]
        public void CheckingAFolderChecksItsNodesAndAPartlyCheckedFolderIsIndeterminate()
        {
            // Resources are initialized before the tree is built, as for the tables.
            Resources.Initialize();
            using var tree = new Tree(new NativeControlStub());
            var futures = new TreeNode("Futures");
            var es = new TreeNode("ES");
            var nq = new TreeNode("NQ");
            futures.Nodes.Add(es);
            futures.Nodes.Add(nq);
            tree.Nodes.Add(futures);

            tree.SetNodesCheckState(new List<TreeNode> { es }, CheckState.Checked);
            Assert.Equal(CheckState.Indeterminate, futures.CheckState);

            tree.SetNodesCheckState(new List<TreeNode> { futures }, CheckState.Checked);
            Assert.Equal(CheckState.Checked, nq.CheckState);

            tree.SetNodesCheckState(new List<TreeNode> { es, nq }, CheckState.Unchecked);
            Assert.Equal(CheckState.Unchecked, futures.CheckState);
        }
    }
}
