/*
 * Each test seeds PlayerPrefs.txt, pipes lines into the built example and checks the printed
 * frames: drawn GUI, renderer colors, LoadLevel and OpenURL lines. It also reads the file the run
 * leaves behind, so frames[3] always belongs to the first input line.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Runs the built example as a user does: in a fresh folder with its own PlayerPrefs.txt, a line a frame.
public class LobbyTest
{
    const string Next = "click 940 200", Previous = "click 20 200", Collect = "click 830 520", FirstSlot = "Button (220,185 100x100) ";
    const string Store = "OpenURL https://play.google.com/store/apps/details?id=com.example.slotapp";
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    // The screen a frame: three before the first line, then one a line.
    string[] Run(string saved, params string[] lines)
    {
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), saved);
        using var example = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
            { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true });
        // Closing input makes ReadLine give null after the last line, which ends Main's loop and
        // the process.
        example.StandardInput.Write(string.Join("\n", lines) + "\n");
        example.StandardInput.Close();
        // [1..] drops whatever is printed before the first frame.
        return example.StandardOutput.ReadToEnd().Split("-- frame")[1..];
    }

    string Saved => File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt"));

    [Fact]
    public void StartCountsLaunchesAndAsksForARatingFromTheSixth()
    {
        // A new player is at level 1, which opens the first slot.
        var frames = Run("", "click 220 200");
        // The click is handled in the frame it is typed in, and LoadLevel prints at the end of
        // that same frame.
        Assert.Contains("Label (20,20 200x30) Coins: 0", frames[^1]);
        Assert.Contains("LoadLevel slot1", frames[^1]);
        Assert.Contains("LaunchNo=1", Saved);
        Assert.Contains("Window", Run("LaunchNo=5")[^1]);
        // Re-entering the lobby finds the kept UserData and counts no launch.
        frames = Run("LaunchNo=5\nHaveRated=1", "load lobby", "", "");
        Assert.DoesNotContain("Window", string.Concat(frames));
        Assert.Contains("Coins: 0", frames[^1]);
        Assert.Contains("LaunchNo=6", Saved);
    }

    [Fact]
    public void RateWindowHidesOrOpensTheStore()
    {
        Assert.DoesNotContain("Window", Run("LaunchNo=5", "click 330 390", "")[^1]);
        Assert.DoesNotContain("HaveRated", Saved);
        var frames = Run("LaunchNo=5", "click 500 390", "");
        Assert.DoesNotContain("Window", frames[^1]);
        Assert.Contains(Store, frames[3]);
        Assert.Contains("HaveRated=1", Saved);
    }

    [Fact]
    public void SlotsOpenByLevel()
    {
        // frames[3] is the hover. A lock at 485,240 is the slot at x 430 plus lockOffset 55,55, so
        // that slot is locked, while no lock at 380 leaves the slot at 325 open.
        var frames = Run("Level=4", "move 440 200", "click 440 200", "click 330 200");
        Assert.Contains("Label (485,240 40x40) Lock", frames[3]);
        Assert.DoesNotContain("Label (380,240 40x40) Lock", frames[3]);
        Assert.Contains("Label (430,185 100x50) Level 5", frames[3]);
        Assert.DoesNotContain("LoadLevel", frames[4]);
        Assert.Contains("LoadLevel slot2", frames[5]);
        // The sixth slot, on the next page, is coming soon: no lock and no scene at any level.
        Assert.DoesNotContain("Lock", Run("Level=1", Next, "")[^1]);
        frames = Run("Level=11", Next, "click 240 200", "");
        Assert.Contains(FirstSlot + "ComingSoon Logo", frames[^1]);
        Assert.DoesNotContain("LoadLevel", string.Concat(frames));
    }

    [Fact]
    public void PagesStayBetweenTheFirstAndTheFifth()
    {
        var frames = Run("", Previous, Next, "", Next, Next, Next, Next, Previous, Previous, Previous, Previous, "");
        Assert.Contains(FirstSlot + "ComingSoon Logo", frames[5]);
        Assert.Contains(FirstSlot + "Slot 1", frames[^1]);
    }

    [Fact]
    public void CoinGiftEveryFourHours()
    {
        // A LastCollectCoinTm that is no time shows the gift ready. The 200 coins roll in at 50 a
        // frame: 150 one frame after the click, then 300 three frames later, while the saved Coins
        // change at once.
        var frames = Run("Coins=100\nLastCollectCoinTm=soon", Collect, "", "", "", "");
        Assert.Contains("READY!", frames[2]);
        Assert.Contains("Coins: 150", frames[4]);
        Assert.Contains("Coins: 300", frames[^1]);
        Assert.Matches("3:59:5[0-9]", frames[^1]);
        Assert.Contains("Coins=300", Saved);
        // 3725 s after a gift the label counts down, and a click gives nothing.
        string saved = "Coins=100\nLastCollectCoinTm=" + DateTime.Now.AddSeconds(-3725).ToBinary();
        Assert.Matches("2:57:5[0-5]", Run(saved, Collect, "")[^1]);
        Assert.StartsWith(saved + "\n", Saved);
    }

    [Fact]
    public void SpriteButtonsRunTheirFunctionAndGreyUntilPause()
    {
        // The clicks hit the 160-wide box colliders that Program places at x 350, 550 and 150:
        // Rateapp, Moreapp and BuyCoins.
        var frames = Run("", "click 350 540", "pause", "click 550 540", "click 150 540");
        Assert.Contains(Store, frames[3]);
        Assert.Contains("BuyCoins (150,540,10) color (0.5,0.5,0.5,1)", frames[3]);
        Assert.Contains("BuyCoins (150,540,10) color (1,1,1,1)", frames[4]);
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=Example+Studio", frames[5]);
        Assert.Contains("LoadLevel buycoin1", frames[6]);
    }

    [Fact]
    public void EscapeQuits()
    {
        // Main checks Application.isPlaying before reading each line, so the click after Escape,
        // which at Level 1 would load slot1, is never read.
        Assert.DoesNotContain("LoadLevel", string.Concat(Run("Level=1", "key Escape", "click 220 200")));
    }
}
