/*
 * Runs one round of a puzzle in which the player places six numbers into six pickers so that the
 * fixed five-operator expression hits a shown target total. The constructor keeps calling
 * CreateNewGame until it yields an acceptable puzzle, then loads every picker with the sorted
 * numbers and starts a one-second clock. CreateNewGame leaves the shuffled arrangement in
 * randomList, and hint_Click reads it to reveal single slots. solvedIt_Click evaluates the
 * player's picks with the same bracket rules and compares the result with textTotalNumber. The
 * clock, hint count and solved flag are shared by these handlers, so a hint adds a time penalty
 * and a submitted answer freezes the clock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.IO.IsolatedStorage;

namespace WelraTor.NumberDrum
{
    public partial class DifficultGame : PhoneApplicationPage
    {
        /// <summary>
        /// Supplies the five random operator symbols for each generation attempt.
        /// </summary>
        BusinessLogic bl;
        /// <summary>
        /// The six numbers of the current puzzle in ascending order, used only to fill the pickers,
        /// so the list order does not reveal where each number belongs.
        /// </summary>
        List<int> integers;
        /// <summary>
        /// The hidden solution: entry i is the number for picker i+1. hint_Click depends on this
        /// order.
        /// </summary>
        List<int> randomList = new List<int>();
        /// <summary>
        /// Set when the player submits, and it stops the clock display. It is cleared again only if
        /// the evaluation throws.
        /// </summary>
        bool bSolvedIt;
        /// <summary>
        /// Each hint adds 300 seconds to the reported time, both on screen and in the leaderboard
        /// time.
        /// </summary>
        int numberOfHints;
        // Date Time
        DateTime startTime;
        /// <summary>
        /// Written only by the timer tick, so solvedIt_Click sends whatever the last tick measured,
        /// including the hint penalty.
        /// </summary>
        TimeSpan timeUsed;

        public DifficultGame()
        {
            InitializeComponent();
            // bl must exist before the loop below, because CreateNewGame asks it for operators.
            bl = new BusinessLogic();
            integers = new List<int>();
            // An attempt can be rejected (non-positive or too large total, a zero divisor, or the
            // first three operators all alike), so generation repeats until one passes. Every
            // attempt overwrites the operator and total text shown on the page.
            bool bLogicalGame = false;
            while (bLogicalGame == false)
            {
                bLogicalGame = CreateNewGame();
            }

            // "TBC" comes first in each picker as an unfilled placeholder. Submitting while any
            // picker still shows it makes Convert.ToInt32 throw, and the catch in solvedIt_Click
            // handles that.
            value1.Items.Add("TBC");
            value1.Items.Add(integers[0].ToString());
            value1.Items.Add(integers[1].ToString());
            value1.Items.Add(integers[2].ToString());
            value1.Items.Add(integers[3].ToString());
            value1.Items.Add(integers[4].ToString());
            value1.Items.Add(integers[5].ToString());


            // Every picker gets the same six choices, so the player can use a number twice; only
            // the computed total is checked.
            value2.Items.Add("TBC");
            value2.Items.Add(integers[0].ToString());
            value2.Items.Add(integers[1].ToString());
            value2.Items.Add(integers[2].ToString());
            value2.Items.Add(integers[3].ToString());
            value2.Items.Add(integers[4].ToString());
            value2.Items.Add(integers[5].ToString());

            value3.Items.Add("TBC");
            value3.Items.Add(integers[0].ToString());
            value3.Items.Add(integers[1].ToString());
            value3.Items.Add(integers[2].ToString());
            value3.Items.Add(integers[3].ToString());
            value3.Items.Add(integers[4].ToString());
            value3.Items.Add(integers[5].ToString());

            value4.Items.Add("TBC");
            value4.Items.Add(integers[0].ToString());
            value4.Items.Add(integers[1].ToString());
            value4.Items.Add(integers[2].ToString());
            value4.Items.Add(integers[3].ToString());
            value4.Items.Add(integers[4].ToString());
            value4.Items.Add(integers[5].ToString());

            value5.Items.Add("TBC");
            value5.Items.Add(integers[0].ToString());
            value5.Items.Add(integers[1].ToString());
            value5.Items.Add(integers[2].ToString());
            value5.Items.Add(integers[3].ToString());
            value5.Items.Add(integers[4].ToString());
            value5.Items.Add(integers[5].ToString());

            value6.Items.Add("TBC");
            value6.Items.Add(integers[0].ToString());
            value6.Items.Add(integers[1].ToString());
            value6.Items.Add(integers[2].ToString());
            value6.Items.Add(integers[3].ToString());
            value6.Items.Add(integers[4].ToString());
            value6.Items.Add(integers[5].ToString());

            // The clock starts only after a valid puzzle exists, so generation time is not
            // counted.
            startTime = DateTime.Now;

            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Start();
        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (!bSolvedIt)
            {
                // Each hint shifts the current time forward five minutes. Example: 90 real seconds
                // with 2 hints gives 90 + 600 = 690 seconds, shown as 0 hours, 11 minutes, 30
                // seconds.
                timeUsed = DateTime.Now.AddSeconds(300 * numberOfHints) - startTime;
                if (timeUsed.TotalSeconds > 0)
                {
                    textBoxTimePlayed.Text = "Time played: " + timeUsed.Hours + " hours, "
                        + timeUsed.Minutes + " minutes, " + timeUsed.Seconds + " seconds.";
                }
            }
        }

        /// <summary>
        /// Builds one candidate puzzle and returns whether it is acceptable. The expression is (a
        /// op1 b) op2 (c op3 d) op4 (e op5 f). The three brackets are worked out first, then op2
        /// and op4 are applied strictly left to right, whatever the usual precedence. All division
        /// is integer division, which truncates.
        /// </summary>
        private bool CreateNewGame()
        {
            // Writing the operators straight into the page's text blocks makes them both the
            // displayed puzzle and the source the later calculations read.
            operator1.Text = bl.GenerateRandomOperator();
            operator2.Text = bl.GenerateRandomOperator();
            operator3.Text = bl.GenerateRandomOperator();
            operator4.Text = bl.GenerateRandomOperator();
            operator5.Text = bl.GenerateRandomOperator();

            Random random = new Random();
            // The bounds are exclusive at the top: value1 is 1–99, value2 and value4 1–999, value3
            // 1–15, value5 15–35, value6 1–5. Since none is zero, the divisions inside the
            // brackets can never divide by zero.
            int value1 = random.Next(1, 100);
            int value2 = random.Next(1, 1000);
            int value3 = random.Next(1, 16);
            int value4 = random.Next(1, 1000);
            int value5 = random.Next(15, 36);
            int value6 = random.Next(1, 6);
            textSegment1.Text = value1.ToString();
            textSegment2.Text = value2.ToString();
            textSegment3.Text = value3.ToString();
            textSegment4.Text = value4.ToString();
            textSegment5.Text = value5.ToString();
            textSegment6.Text = value6.ToString();

            integers.Clear();
            integers.Add(value1);
            integers.Add(value2);
            integers.Add(value3);
            integers.Add(value4);
            integers.Add(value5);
            integers.Add(value6);
            // Sorting this copy keeps the picker order from revealing the solution; the unsorted
            // values go to the shuffle below.
            integers.Sort();

            // We place all the numbers into a List!
            List<int> shuffleList = new List<int>();
            shuffleList.Add(value1);
            shuffleList.Add(value2);
            shuffleList.Add(value3);
            shuffleList.Add(value4);
            shuffleList.Add(value5);
            shuffleList.Add(value6);

            // We shuffle them
            Random random2 = new Random();
            int randomIndex = 0;
            randomList.Clear();
            // Removes a random remaining element each pass, so all six values end up in randomList
            // exactly once in random order.
            while (shuffleList.Count > 0)
            {
                randomIndex = random2.Next(0, shuffleList.Count);
                randomList.Add(shuffleList[randomIndex]);
                shuffleList.RemoveAt(randomIndex);
            }

            // Then calculate the value!
            int prePreliminaryAnswer = 0;
            int postPreliminaryAnswer = 0;
            int lastPreliminaryAnswer = 0;
            int answer = 0;

            // In calculating we have to take into account that we have to do some order calculations first!
            // We don't want a non-integer as the end result!
            if (operator1.Text == "+")
            {
                // Example: randomList [12, 4, 7, 3, 20, 5] with operators x, +, -, -, + gives
                // brackets 12x4 = 48, 7-3 = 4 and 20+5 = 25, then 48+4 = 52 and 52-25 = 27 as the
                // total.
                prePreliminaryAnswer = randomList[0] + randomList[1];
            }
            else if (operator1.Text == "-")
            {
                prePreliminaryAnswer = randomList[0] - randomList[1];
            }
            else if (operator1.Text == "x")
            {
                prePreliminaryAnswer = randomList[0] * randomList[1];
            }
            else if (operator1.Text == "/")
            {
                prePreliminaryAnswer = randomList[0] / randomList[1];
            }

            if (operator3.Text == "+")
            {
                postPreliminaryAnswer = randomList[2] + randomList[3];
            }
            else if (operator3.Text == "-")
            {
                postPreliminaryAnswer = randomList[2] - randomList[3];
            }
            else if (operator3.Text == "x")
            {
                postPreliminaryAnswer = randomList[2] * randomList[3];
            }
            else if (operator3.Text == "/")
            {
                postPreliminaryAnswer = randomList[2] / randomList[3];
            }

            if (operator5.Text == "+")
            {
                lastPreliminaryAnswer = randomList[4] + randomList[5];
            }
            else if (operator5.Text == "-")
            {
                lastPreliminaryAnswer = randomList[4] - randomList[5];
            }
            else if (operator5.Text == "x")
            {
                lastPreliminaryAnswer = randomList[4] * randomList[5];
            }
            else if (operator5.Text == "/")
            {
                lastPreliminaryAnswer = randomList[4] / randomList[5];
            }

            // A bracket that came out as zero cannot be divided by, so the attempt is rejected.
            if ((operator2.Text == "/" && postPreliminaryAnswer == 0) || (operator4.Text == "/" && lastPreliminaryAnswer == 0))
                return false;

            // op2 joins the first two brackets before op4 is applied, so in 10 + 2 x 3 the result
            // is (10+2)x3 = 36, not 16.
            if (operator2.Text == "+")
            {
                answer = prePreliminaryAnswer + postPreliminaryAnswer;
            }
            else if (operator2.Text == "-")
            {
                answer = prePreliminaryAnswer - postPreliminaryAnswer;
            }
            else if (operator2.Text == "x")
            {
                answer = prePreliminaryAnswer * postPreliminaryAnswer;
            }
            else if (operator2.Text == "/")
            {
                answer = prePreliminaryAnswer / postPreliminaryAnswer;
            }

            if (operator4.Text == "+")
            {
                answer = answer + lastPreliminaryAnswer;
            }
            else if (operator4.Text == "-")
            {
                answer = answer - lastPreliminaryAnswer;
            }
            else if (operator4.Text == "x")
            {
                answer = answer * lastPreliminaryAnswer;
            }
            else if (operator4.Text == "/")
            {
                answer = answer / lastPreliminaryAnswer;
            }

            // The total is shown even for an attempt that is rejected later, but the next attempt
            // overwrites it before the page is seen.
            textTotalNumber.Text = answer.ToString();

            bool isThisLogical = true;
            if (answer <= 0)
                isThisLogical = false;
            if (answer % 1 != 0)
                isThisLogical = false;
            // Rejects puzzles whose first three operators are all the same symbol; op4 and op5 are
            // not part of this test.
            if (operator1.Text.Equals(operator2.Text) && operator1.Text.Equals(operator3.Text))
                isThisLogical = false;
            // Together with the test for a positive total, this limits targets to 1–9999.
            if (answer > 9999)
                isThisLogical = false;

            return isThisLogical;
        }

        private void newGame_Click(object sender, RoutedEventArgs e)
        {
            // Leaves this page without saving anything; the current puzzle and clock are dropped.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void hint_Click(object sender, RoutedEventArgs e)
        {
            // The loop below ends only when its random pick lands on an enabled picker, so it runs
            // only while at least one picker is still enabled.
            if (value1.IsEnabled || value2.IsEnabled || value3.IsEnabled || value4.IsEnabled || value5.IsEnabled || value6.IsEnabled)
            {
                bool bDone = false;
                while (bDone == false)
                {
                    // Pick a random enabled value and set it to the correct result!
                    Random random = new Random();
                    // Picks a slot from 1 to 6; already revealed slots are skipped and the pick
                    // repeats.
                    int number = random.Next(1, 7);
                    if (number == 1 && value1.IsEnabled)
                    {
                        // The string form matches an item added in the constructor, so the picker
                        // shows the revealed number. Disabling it stops the player from changing
                        // it and stops later hints from choosing it.
                        value1.SelectedItem = randomList[0].ToString();
                        value1.IsEnabled = false;
                        bDone = true;
                    }
                    else if (number == 2 && value2.IsEnabled)
                    {
                        value2.SelectedItem = randomList[1].ToString();
                        value2.IsEnabled = false;
                        bDone = true;
                    }
                    else if (number == 3 && value3.IsEnabled)
                    {
                        value3.SelectedItem = randomList[2].ToString();
                        value3.IsEnabled = false;
                        bDone = true;
                    }
                    else if (number == 4 && value4.IsEnabled)
                    {
                        value4.SelectedItem = randomList[3].ToString();
                        value4.IsEnabled = false;
                        bDone = true;
                    }
                    else if (number == 5 && value5.IsEnabled)
                    {
                        value5.SelectedItem = randomList[4].ToString();
                        value5.IsEnabled = false;
                        bDone = true;
                    }
                    else if (number == 6 && value6.IsEnabled)
                    {
                        value6.SelectedItem = randomList[5].ToString();
                        value6.IsEnabled = false;
                        bDone = true;
                    }
                }
                // Counted only when a slot was actually revealed, so pressing hint after all six
                // are revealed adds no penalty.
                numberOfHints++;
            }
        }

        private void solvedIt_Click(object sender, RoutedEventArgs e)
        {
            // We store that we have tried to solve it!
            bSolvedIt = true;
            
            // We calculate the value of the game
            try
            {
                // A picker still on "TBC" makes this throw a FormatException, which goes to the
                // catch below.
                int value1 = Convert.ToInt32(this.value1.SelectedItem);
                int value2 = Convert.ToInt32(this.value2.SelectedItem);
                int value3 = Convert.ToInt32(this.value3.SelectedItem);
                int value4 = Convert.ToInt32(this.value4.SelectedItem);
                int value5 = Convert.ToInt32(this.value5.SelectedItem);
                int value6 = Convert.ToInt32(this.value6.SelectedItem);

                int pre1 = 0;
                int pre2 = 0;
                int pre3 = 0;
                int answer = 0;
                int gameAnswer = 0;
                // Calculation is done from left to right, but we have to do some stuff before the main calculation!
                if (operator1.Text == "+")
                {
                    pre1 = value1 + value2;
                }
                else if (operator1.Text == "-")
                {
                    pre1 = value1 - value2;
                }
                else if (operator1.Text == "x")
                {
                    pre1 = value1 * value2;
                }
                else if (operator1.Text == "/")
                {
                    // A player can place a zero-valued result where a divisor is needed, for
                    // example a bracket such as 5-5 before op2 "/"; the DivideByZeroException also
                    // goes to the catch.
                    pre1 = value1 / value2;
                }

                if (operator3.Text == "+")
                {
                    pre2 = value3 + value4;
                }
                else if (operator3.Text == "-")
                {
                    pre2 = value3 - value4;
                }
                else if (operator3.Text == "x")
                {
                    pre2 = value3 * value4;
                }
                else if (operator3.Text == "/")
                {
                    pre2 = value3 / value4;
                }

                if (operator5.Text == "+")
                {
                    pre3 = value5 + value6;
                }
                else if (operator5.Text == "-")
                {
                    pre3 = value5 - value6;
                }
                else if (operator5.Text == "x")
                {
                    pre3 = value5 * value6;
                }
                else if (operator5.Text == "/")
                {
                    pre3 = value5 / value6;
                }

                if (operator2.Text == "+")
                {
                    answer = pre1 + pre2;
                }
                else if (operator2.Text == "-")
                {
                    answer = pre1 - pre2;
                }
                else if (operator2.Text == "x")
                {
                    answer = pre1 * pre2;
                }
                else if (operator2.Text == "/")
                {
                    answer = pre1/pre2;
                }

                if (operator4.Text == "+")
                {
                    gameAnswer = answer + pre3;
                }
                else if (operator4.Text == "-")
                {
                    gameAnswer = answer - pre3;
                }
                else if (operator4.Text == "x")
                {
                    gameAnswer = answer * pre3;
                }
                else if (operator4.Text == "/")
                {
                    gameAnswer = answer / pre3;
                }

                // textTotalNumber holds the total from the accepted attempt, because the
                // constructor's loop stops at the first attempt that passes.
                if (gameAnswer == Convert.ToInt32(textTotalNumber.Text))
                {
                    if (numberOfHints > 0)
                        message.Text = "Congratulations! You used " + numberOfHints + " hints.";
                    else
                        message.Text = "Congratulations! You solved it!";

                    // Converts the frozen clock, including the hint penalty, into whole seconds.
                    // Example: 0 hours, 11 minutes, 30 seconds gives 690.
                    int secondsUsed = timeUsed.Hours * 3600 + timeUsed.Minutes * 60 + timeUsed.Seconds;
                    // Passes the difficulty, the time in seconds and a timestamp to the
                    // leaderboard page as query parameters.
                    NavigationService.Navigate(new Uri("/AddToLeaderBoardPage.xaml?dl=difficult&time=" + secondsUsed + "&DateTime=" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), UriKind.Relative));
                }
                else
                {
                    message.Text = ("Sorry, but the NumberDrum total was " + gameAnswer.ToString());
                    // A wrong answer ends the round: hints, resubmission and all pickers are
                    // disabled, and bSolvedIt stays true, so the clock stays frozen.
                    hint.IsEnabled = false;
                    solvedIt.IsEnabled = false;
                    this.value1.IsEnabled = false;
                    this.value2.IsEnabled = false;
                    this.value3.IsEnabled = false;
                    this.value4.IsEnabled = false;
                    this.value5.IsEnabled = false;
                    this.value6.IsEnabled = false;
                }
            }
            catch
            {

                // The game goes on, so the clock runs again.
                bSolvedIt = false;
                // The pickers remain enabled, so the player can finish the arrangement and submit
                // again.
                message.Text = ("We could not calculate the NumberDrum total.");
            }
        }
    }
}
