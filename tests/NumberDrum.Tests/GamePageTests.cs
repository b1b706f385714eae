/*
 * Drives each game page, once per row of Pages, and checks three things: how a fresh draw fills
 * the pickers and the target, how hints lock pickers and add time, and what "Solved it" does for a
 * wrong or unfinished placement. Apply and Total recompute the page's sum from the operators it
 * shows. Misses uses them to find a number that, placed on every picker, misses the target, so
 * that a wrong placement can be chosen and its reported total checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Controls;
using Xunit;

namespace WelraTor.NumberDrum.Tests
{
    /// <summary>
    /// The rules of the three game pages; each case names the page, its number of pickers, the cap
    /// on its target and its level.
    /// </summary>
    [Collection("Phone")]
    public class GamePageTests
    {
        /// <summary>
        /// Each row feeds every theory below. The count is also the number of hints a page gives,
        /// and the cap is the highest target allowed.
        /// </summary>
        public static readonly TheoryData<string, int, int, string> Pages = new TheoryData<string, int, int, string>
        {
            { "/EasyGame.xaml", 4, 999, "easy" },
            { "/DifficultGame.xaml", 6, 9999, "difficult" },
            { "/TrickyGame.xaml", 8, 10000, "tricky" }
        };

        static ListPicker[] Pickers(Phone phone, int count)
        {
            // Pickers are named value1 up to valueN, so index 0 holds value1.
            return Enumerable.Range(1, count).Select(i => phone.Find<ListPicker>("value" + i)).ToArray();
        }

        [Theory, MemberData(nameof(Pages))]
        public void EveryDrawFillsThePickersAndKeepsTheTargetRules(string page, int count, int cap, string level)
        {
            var phone = new Phone();
            var operators = new HashSet<string>();
            // Each of the twenty navigations redraws numbers and operators. The operator set
            // gathered across all of them must end up holding all four.
            for (int draw = 0; draw < 20; draw++)
            {
                phone.Go(page);
                for (int i = 1; i < count; i++)
                    operators.Add(phone.Text("operator" + i));
                // Segments are sorted as numbers before becoming strings, so 12 follows 9. That is
                // the order each picker must list them in, after its leading TBC.
                var numbers = Enumerable.Range(1, count).Select(i => int.Parse(phone.Text("textSegment" + i))).OrderBy(n => n).Select(n => n.ToString());
                foreach (ListPicker picker in Pickers(phone, count))
                {
                    Assert.Equal(new[] { "TBC" }.Concat(numbers), picker.Items);
                    Assert.Equal("TBC", picker.SelectedItem);
                }
                Assert.InRange(int.Parse(phone.Text("textTotalNumber")), 1, cap);
                Assert.False(phone.Text("operator1") == phone.Text("operator2") && phone.Text("operator1") == phone.Text("operator3"));
            }
            Assert.Equal(new[] { "+", "-", "/", "x" }, operators.OrderBy(o => o, StringComparer.Ordinal));
        }

        [Theory, MemberData(nameof(Pages))]
        public void HintsRevealTheSumAtThreeHundredSecondsEachAndSolvingItOpensTheLeaderBoardPage(string page, int count, int cap, string level)
        {
            var phone = new Phone();
            phone.Go(page);
            for (int hint = 1; hint <= count; hint++)
            {
                phone.Tap("Hint");
                // Each tap locks exactly one more picker, so after the nth tap n pickers are
                // disabled, and every locked one shows a placed number.
                Assert.Equal(hint, Pickers(phone, count).Count(picker => !picker.IsEnabled));
                Assert.All(Pickers(phone, count).Where(picker => !picker.IsEnabled), picker => Assert.NotEqual("TBC", picker.SelectedItem));
            }
            // Once every picker is locked, Hint gives and costs nothing.
            phone.Tap("Hint");
            phone.Tick();
            // Each hint costs five minutes, so the easy page's four hints read 20 minutes after
            // one tick.
            Assert.StartsWith("Time played: 0 hours, " + count * 5 + " minutes, ", phone.Text("textBoxTimePlayed"));

            // The page is kept before the tap, since the tap moves the frame to the leaderboard
            // page while the message stays on the game page.
            PhoneApplicationPage game = phone.Page;
            phone.Tap("Solved it");

            Assert.Equal("Congratulations! You used " + count + " hints.", ((System.Windows.Controls.TextBlock)game.FindName("message")).Text);
            Assert.IsType<AddToLeaderBoardPage>(phone.Page);
            Assert.Equal("Difficulty: " + level, phone.Text("textDifficulty"));
            // The second word of the text is the seconds: 300 per hint plus up to 60 of real play,
            // so 1200 to 1260 for easy.
            Assert.InRange(int.Parse(phone.Text("textTimeInSeconds").Split(' ')[1]), count * 300, count * 300 + 60);
        }

        static int Apply(int a, string op, int b)
        {
            // Any operator other than +, - and x falls through to integer division, which
            // truncates and throws DivideByZeroException on a zero divisor.
            return op == "+" ? a + b : op == "-" ? a - b : op == "x" ? a * b : a / b;
        }

        // The sum of the numbers placed, bracket by bracket as the page works it out.
        static int Total(Phone phone, int[] v)
        {
            Func<int, string> op = i => phone.Text("operator" + i);
            // Pairs are combined first, then joined. With every value 2 and operators +, x, - the
            // four-picker sum is (2+2) x (2-2) = 0. Six pickers add one more pair through
            // operator4, and eight add a bracketed group of two pairs.
            int total = Apply(Apply(v[0], op(1), v[1]), op(2), Apply(v[2], op(3), v[3]));
            if (v.Length == 6)
                total = Apply(total, op(4), Apply(v[4], op(5), v[5]));
            if (v.Length == 8)
                total = Apply(total, op(4), Apply(Apply(v[4], op(5), v[5]), op(6), Apply(v[6], op(7), v[7])));
            return total;
        }

        // Whether every picker on this number gives a sum, and one that misses the target.
        static bool Misses(Phone phone, string number, int count)
        {
            try
            {
                // A division by zero anywhere counts as no miss, so such a number is never chosen.
                return Total(phone, Enumerable.Repeat(int.Parse(number), count).ToArray()) != int.Parse(phone.Text("textTotalNumber"));
            }
            catch (DivideByZeroException)
            {
                return false;
            }
        }

        [Theory, MemberData(nameof(Pages))]
        public void AWrongPlacementShowsItsTotalAndLocksTheGame(string page, int count, int cap, string level)
        {
            var phone = new Phone();
            ListPicker[] pickers;
            string number;
            // Every picker on one number whose sum misses the target.
            do
            {
                phone.Go(page);
                pickers = Pickers(phone, count);
                // Skip(1) leaves out TBC. If no offered number misses, the page is loaded again
                // for a new draw.
                number = pickers[0].Items.Skip(1).Cast<string>().FirstOrDefault(n => Misses(phone, n, count));
            }
            while (number == null);
            foreach (ListPicker picker in pickers)
                picker.SelectedItem = number;

            phone.Tap("Solved it");

            Assert.Equal("Sorry, but the NumberDrum total was " + Total(phone, Enumerable.Repeat(int.Parse(number), count).ToArray()), phone.Text("message"));
            Assert.False(phone.Find<System.Windows.Controls.Button>("hint").IsEnabled);
            Assert.False(phone.Find<System.Windows.Controls.Button>("solvedIt").IsEnabled);
            Assert.All(pickers, picker => Assert.False(picker.IsEnabled));
        }

        [Theory, MemberData(nameof(Pages))]
        public void APickerLeftOnTBCCannotBeCalculatedAndLocksNothing(string page, int count, int cap, string level)
        {
            var phone = new Phone();
            phone.Go(page);
            ListPicker[] pickers = Pickers(phone, count);
            // The first picker stays on TBC while the rest take their smallest number, Items[1].
            foreach (ListPicker picker in pickers.Skip(1))
                picker.SelectedItem = picker.Items[1];

            phone.Tap("Solved it");

            Assert.Equal("We could not calculate the NumberDrum total.", phone.Text("message"));
            Assert.True(phone.Find<System.Windows.Controls.Button>("hint").IsEnabled);
            Assert.True(phone.Find<System.Windows.Controls.Button>("solvedIt").IsEnabled);
            Assert.All(pickers, picker => Assert.True(picker.IsEnabled));

            // The game goes on, and so does its clock.
            phone.Tap("Hint");
            phone.Tick();
            // Five minutes is the cost of the single hint, so the failed check stopped neither the
            // clock nor the hints.
            Assert.StartsWith("Time played: 0 hours, 5 minutes, ", phone.Text("textBoxTimePlayed"));
        }
    }
}
