using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WordTests
{
    [Fact]
    public void DatabaseLineReadsBackWholeAndScoreDecaysOverHours()
    {
        Word word = new Word();
        word.word = "CAT";
        word.front = "S";
        word.back = "SY";
        word.alphagram = "ACT";
        // Only removeFront is set, so the removeBack check shows the two flags are stored
        // separately.
        word.removeFront = true;
        word.quizzed = 3;
        word.correct = 2;
        word.wrong = 1;
        word.definition = "a small pet";
        word.tags = "animal";
        word.rank = 2;
        word.score = 144;
        word.order = 7;
        string line = word.SaveString();

        Word read = new Word(line, 0);
        // Saving the read word must give back the same line, so every field survives the round
        // trip.
        Assert.Equal(line, read.SaveString());
        Assert.Equal(("CAT", "S", "SY", "ACT"), (read.word, read.front, read.back, read.alphagram));
        Assert.True(read.removeFront);
        Assert.False(read.removeBack);
        Assert.Equal((3, 2, 1, 2, 144, 7), (read.quizzed, read.correct, read.wrong, read.rank, read.score, read.order));
        Assert.Equal(("a small pet", "animal", word.lastString), (read.definition, read.tags, read.lastString));

        // Each hour passed takes a point off the score; at zero the word drops a rank and takes that rank's score.
        Word decayed = new Word(line, 10);
        // 144 minus 10 hours leaves 134, still above zero, so the rank stays at 2.
        Assert.Equal((2, 134), (decayed.rank, decayed.score));
        Word dropped = new Word(line, 144);
        // Exactly 144 hours uses up the whole score, so rank 2 drops to 1 and takes 120 as its
        // score.
        Assert.Equal((1, 120), (dropped.rank, dropped.score));
    }
}
