using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MeshTests
{
	[Fact]
	public void ControlExampleTapReleaseLiftsTheBodyAndGravityBringsItDown()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(run.Device(), null, "control 1.2");
			float[] heights = Regex.Matches(output, @"ControlBody height (-?[\d.]+)").Select(m => float.Parse(m.Groups[1].Value)).ToArray();
			Assert.Equal(12, heights.Length);
			Assert.True(heights[0] > 0f && heights[1] > heights[0], output);
			Assert.True(heights.Max() > 0.5f && heights[11] < 0f, output);
		}
	}

	[Fact]
	public void TheLobbyCharactersPartsBecomeOneSkinnedRendererWithAllVerticesAndBones()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(run.Device(), null, new[] { "wait 2", "tap 07" }.Concat(HostRun.ToLobby).Append("meshes LobbyCharacter").ToArray());
			string[] renderers = output.Split('\n').Where(l => l.StartsWith("LobbyCharacter")).ToArray();
			// Three parts of 4 vertices with 2, 1 and 3 bones; the body's 64 and the arms' 32 pixel textures and a pixel for the
			// untextured head side by side in the atlas; drawn where the 1 x 1 parts stood at the lobby's scale of 0.8.
			Assert.Matches(@"^LobbyCharacter: vertices 12, triangles 6, submeshes 1, bones 6, bone weights 12, bind poses 6, material Diffuse 97x64, "
				+ @"drawn \(-?0\.0, -?0\.0, -?0\.0\) to \(0\.8, 0\.8, 0\.0\)$", Assert.Single(renderers));
			Assert.DoesNotContain("Exception", output);
		}
	}
}
