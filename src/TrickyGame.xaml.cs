/*
 * Runs the harder NumberDrum puzzle page. Eight random numbers and seven random operators form the
 * fixed formula ((a op1 b) op2 (c op3 d)) op4 ((e op5 f) op6 (g op7 h)), and the player must put
 * numbers into eight pickers so that it gives the shown total. The constructor repeats
 * CreateNewGame until a draw passes its checks, fills every picker with the sorted numbers, and
 * starts a one-second clock. CreateNewGame keeps a shuffled answer order in randomList and
 * computes the target from it; hint_Click reveals entries of that same list, and each hint adds
 * five minutes to the displayed time. solvedIt_Click computes the formula again from the picker
 * selections and, on a match, navigates to the leaderboard page with the elapsed seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;

namespace WelraTor.NumberDrum
{
    public partial class TrickyGame : PhoneApplicationPage
    {
        /// <summary>
        /// Supplies the operator strings that CreateNewGame writes into operator1 to operator7.
        /// </summary>
        BusinessLogic bl;
        /// <summary>
        /// The eight drawn numbers in ascending order, used only to fill the pickers.
        /// </summary>
        private List<int> integers;
        /// <summary>
        /// The hidden answer order that the target total was computed from; entry i belongs to
        /// picker value(i+1), which is how hint_Click maps a segment to its value.
        /// </summary>
        List<int> randomList = new List<int>();
        /// <summary>
        /// While true, the tick handler stops updating timeUsed, so the shown time freezes.
        /// solvedIt_Click sets it, and clears it again only when its calculation throws.
        /// </summary>
        bool bSolvedIt = false;
        /// <summary>
        /// Each hint adds 300 seconds to the time computed in dispatcherTimer_Tick.
        /// </summary>
        int numberOfHints = 0;
        /// <summary>
        /// Last value computed by the tick, hint penalty included; solvedIt_Click turns it into the
        /// leaderboard time.
        /// </summary>
        TimeSpan timeUsed;
        DateTime startTime;

        public TrickyGame()
        {
            InitializeComponent();
            bl = new BusinessLogic();
            integers = new List<int>();
            bool bIntegersOK = false;

            // Each failed attempt draws new operators and numbers. The loop has no attempt limit
            // and ends only when a draw passes every check in CreateNewGame.
            while (!bIntegersOK)
            {
                bIntegersOK = CreateNewGame();
            }

            // No integer selected in position 0
            value1.Items.Add("TBC");
            // Each picker gets index 0 as "TBC" and indexes 1 to 8 as the numbers in ascending
            // order, so the list order gives no clue about positions. Equal draws show up twice.
            // Leaving a picker on "TBC" makes Convert.ToInt32 throw in solvedIt_Click.
            value1.Items.Add(integers[0].ToString());
            value1.Items.Add(integers[1].ToString());
            value1.Items.Add(integers[2].ToString());
            value1.Items.Add(integers[3].ToString());
            value1.Items.Add(integers[4].ToString());
            value1.Items.Add(integers[5].ToString());
            value1.Items.Add(integers[6].ToString());
            value1.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value2.Items.Add("TBC");
            value2.Items.Add(integers[0].ToString());
            value2.Items.Add(integers[1].ToString());
            value2.Items.Add(integers[2].ToString());
            value2.Items.Add(integers[3].ToString());
            value2.Items.Add(integers[4].ToString());
            value2.Items.Add(integers[5].ToString());
            value2.Items.Add(integers[6].ToString());
            value2.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value3.Items.Add("TBC");
            value3.Items.Add(integers[0].ToString());
            value3.Items.Add(integers[1].ToString());
            value3.Items.Add(integers[2].ToString());
            value3.Items.Add(integers[3].ToString());
            value3.Items.Add(integers[4].ToString());
            value3.Items.Add(integers[5].ToString());
            value3.Items.Add(integers[6].ToString());
            value3.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value4.Items.Add("TBC");
            value4.Items.Add(integers[0].ToString());
            value4.Items.Add(integers[1].ToString());
            value4.Items.Add(integers[2].ToString());
            value4.Items.Add(integers[3].ToString());
            value4.Items.Add(integers[4].ToString());
            value4.Items.Add(integers[5].ToString());
            value4.Items.Add(integers[6].ToString());
            value4.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value5.Items.Add("TBC");
            value5.Items.Add(integers[0].ToString());
            value5.Items.Add(integers[1].ToString());
            value5.Items.Add(integers[2].ToString());
            value5.Items.Add(integers[3].ToString());
            value5.Items.Add(integers[4].ToString());
            value5.Items.Add(integers[5].ToString());
            value5.Items.Add(integers[6].ToString());
            value5.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value6.Items.Add("TBC");
            value6.Items.Add(integers[0].ToString());
            value6.Items.Add(integers[1].ToString());
            value6.Items.Add(integers[2].ToString());
            value6.Items.Add(integers[3].ToString());
            value6.Items.Add(integers[4].ToString());
            value6.Items.Add(integers[5].ToString());
            value6.Items.Add(integers[6].ToString());
            value6.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value7.Items.Add("TBC");
            value7.Items.Add(integers[0].ToString());
            value7.Items.Add(integers[1].ToString());
            value7.Items.Add(integers[2].ToString());
            value7.Items.Add(integers[3].ToString());
            value7.Items.Add(integers[4].ToString());
            value7.Items.Add(integers[5].ToString());
            value7.Items.Add(integers[6].ToString());
            value7.Items.Add(integers[7].ToString());

            // No integer selected in position 0
            value8.Items.Add("TBC");
            value8.Items.Add(integers[0].ToString());
            value8.Items.Add(integers[1].ToString());
            value8.Items.Add(integers[2].ToString());
            value8.Items.Add(integers[3].ToString());
            value8.Items.Add(integers[4].ToString());
            value8.Items.Add(integers[5].ToString());
            value8.Items.Add(integers[6].ToString());
            value8.Items.Add(integers[7].ToString());

            // Taken only after a valid game exists, so time spent on rejected draws is not
            // counted.
            startTime = DateTime.Now;

            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1); // this timer is set to run every second
            // The timer is never stopped; once bSolvedIt is true, each tick just does nothing.
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Start();
        }


        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (!bSolvedIt)
            {
                // Adds the hint penalty by moving "now" forward. Example: start 10:00:00, now
                // 10:01:30, two hints, giving 90 + 600 = 690 seconds, shown as 0 hours, 11
                // minutes, 30 seconds.
                timeUsed = DateTime.Now.AddSeconds(300 * numberOfHints) - startTime;
                if (timeUsed.TotalSeconds > 0)
                {
                    // Only the Hours, Minutes and Seconds parts are shown; any whole days in the
                    // span are not part of the text.
                    textBoxTimePlayed.Text = "Time played: " +
                        timeUsed.Hours.ToString() + " hours, " +
                        timeUsed.Minutes.ToString() + " minutes, " +
                        timeUsed.Seconds.ToString() + " seconds.";
                }
            }
        }



        /// <summary>
        /// Draws one complete game and returns whether it may be used. The operator boxes, number
        /// segments, integers, randomList and textTotalNumber are overwritten on every call, even a
        /// rejected one, so the constructor's retry loop leaves only the last, accepted draw on
        /// screen.
        /// </summary>
        private bool CreateNewGame()
        {
            // operators
            operator1.Text = bl.GenerateRandomOperator();
            // Only the strings "+", "-", "x" and "/" are handled below; any other string leaves
            // the matching total at 0.
            operator2.Text = bl.GenerateRandomOperator();
            operator3.Text = bl.GenerateRandomOperator();
            operator4.Text = bl.GenerateRandomOperator();
            operator5.Text = bl.GenerateRandomOperator();
            operator6.Text = bl.GenerateRandomOperator();
            operator7.Text = bl.GenerateRandomOperator();

            // integers
            Random rd = new Random();
            int n1, n2, n3, n4, n5, n6, n7, n8;

            // We want this game to be a bit trickier than the previous game so 
            // we shouldnt use numbers in the same ranges -- this ruins the balance
            n1 = rd.Next(1, 100);
            // Next's upper bound is exclusive, so n1 is 1 to 99, n2 and n4 1 to 999, n3 1 to 15,
            // n5 5 to 15, n6 35 to 45, n7 100 to 499 and n8 1 to 49. No lower bound is below 1, so
            // no single number is zero, and the bracket divisions by randomList[1], [3], [5] and
            // [7] cannot divide by zero.
            n2 = rd.Next(1, 1000);
            n3 = rd.Next(1, 16);
            n4 = rd.Next(1, 1000);
            n5 = rd.Next(5, 16);
            n6 = rd.Next(35, 46);
            n7 = rd.Next(100, 500);
            n8 = rd.Next(1, 50);
            // The segments show the numbers in draw order. The answer order is the shuffled
            // randomList built below.
            textSegment1.Text = n1.ToString();
            textSegment2.Text = n2.ToString();
            textSegment3.Text = n3.ToString();
            textSegment4.Text = n4.ToString();
            textSegment5.Text = n5.ToString();
            textSegment6.Text = n6.ToString();
            textSegment7.Text = n7.ToString();
            textSegment8.Text = n8.ToString();

            // Used to populate the Picker
            integers.Clear();  // redundant but comforting
            integers.Add(n1);
            integers.Add(n2);
            integers.Add(n3);
            integers.Add(n4);
            integers.Add(n5);
            integers.Add(n6);
            integers.Add(n7);
            integers.Add(n8);
            // Sorted ascending before it fills the pickers in the constructor.
            integers.Sort();

            // Duplicate list
            List<int> tmp = new List<int>();
            // A throwaway copy that the shuffle below empties one element at a time.
            tmp.Add(n1);
            tmp.Add(n2);
            tmp.Add(n3);
            tmp.Add(n4);
            tmp.Add(n5);
            tmp.Add(n6);
            tmp.Add(n7);
            tmp.Add(n8);

            // This list holds what we calculated this is our answer to check against.
            Random r = new Random();
            int randomIntContainer;
            randomList.Clear();  // redundant but comforting

            // Moves a randomly chosen remaining element on each pass. Example: tmp [4, 9, 2] with
            // index 1 gives randomList [9] and tmp [4, 2]. Each number moves exactly once, so
            // randomList ends with all eight.
            while (tmp.Count > 0)
            {
                randomIntContainer = r.Next(0, tmp.Count);
                randomList.Add(tmp[randomIntContainer]);
                tmp.RemoveAt(randomIntContainer);
            }

            // Calculate the total. 
            // First calculate each bracketed portion
            int total1 = 0; int total2 = 0; int total3 = 0; int total4 = 0; int total5 = 0; int total6 = 0; int total7 = 0;

            // Left-most bracket: positions 0 and 1 joined by operator1. Division is integer
            // division and truncates, so 7 / 2 gives 3. Example: randomList [12, 3, 5, 2, 8, 40,
            // 200, 10] with operators / + x - + x / gives total1 = 4, total2 = 10, total3 = 48,
            // total4 = 20, total5 = 14, total6 = 960 and total7 = -946, which the check below
            // rejects.
            if (operator1.Text == "+")
                total1 = randomList[0] + randomList[1];
            else if (operator1.Text == "-")
                total1 = randomList[0] - randomList[1];
            else if (operator1.Text == "x")
                total1 = randomList[0] * randomList[1];
            else if (operator1.Text == "/")
                total1 = randomList[0] / randomList[1];

            // Second bracket uses operator3; operator2 is the joint between the first two
            // brackets.
            if (operator3.Text == "+")
                total2 = randomList[2] + randomList[3];
            else if (operator3.Text == "-")
                total2 = randomList[2] - randomList[3];
            else if (operator3.Text == "x")
                total2 = randomList[2] * randomList[3];
            else if (operator3.Text == "/")
                total2 = randomList[2] / randomList[3];

            // Third bracket, positions 4 and 5 with operator5.
            if (operator5.Text == "+")
                total3 = randomList[4] + randomList[5];
            else if (operator5.Text == "-")
                total3 = randomList[4] - randomList[5];
            else if (operator5.Text == "x")
                total3 = randomList[4] * randomList[5];
            else if (operator5.Text == "/")
                total3 = randomList[4] / randomList[5];

            // Fourth bracket, positions 6 and 7 with operator7.
            if (operator7.Text == "+")
                total4 = randomList[6] + randomList[7];
            else if (operator7.Text == "-")
                total4 = randomList[6] - randomList[7];
            else if (operator7.Text == "x")
                total4 = randomList[6] * randomList[7];
            else if (operator7.Text == "/")
                total4 = randomList[6] / randomList[7];

            // A bracket that came out as zero cannot be divided by
            if ((operator2.Text == "/" && total2 == 0) || (operator6.Text == "/" && total4 == 0))
                return false;

            // Joins the two left brackets; the check just above makes sure a "/" here never meets
            // a zero total2.
            if (operator2.Text == "+")
                total5 = total1 + total2;
            else if (operator2.Text == "-")
                total5 = total1 - total2;
            else if (operator2.Text == "x")
                total5 = total1 * total2;
            else if (operator2.Text == "/")
                total5 = total1 / total2;

            // Joins the two right brackets with operator6.
            if (operator6.Text == "+")
                total6 = total3 + total4;
            else if (operator6.Text == "-")
                total6 = total3 - total4;
            else if (operator6.Text == "x")
                total6 = total3 * total4;
            else if (operator6.Text == "/")
                total6 = total3 / total4;

            // The middle operator joins both halves, so a zero right half cannot be the divisor
            // either; returning early rejects the draw before textTotalNumber is set.
            if (operator4.Text == "/" && total6 == 0)
                return false;

            // The final total, with operator4 between the halves.
            if (operator4.Text == "+")
                total7 = total5 + total6;
            else if (operator4.Text == "-")
                total7 = total5 - total6;
            else if (operator4.Text == "x")
                total7 = total5 * total6;
            else if (operator4.Text == "/")
                total7 = total5 / total6;

            // The target is shown before validation; a rejected draw's value is replaced on the
            // next attempt.
            textTotalNumber.Text = total7.ToString();

            // Now see if this set of numbers is OK or if we should draw them again. 
            bool bIntegersOK = true;
            // The target must be a positive number.
            if (total7 <= 0)
                bIntegersOK = false;
            if (total7 % 1 != 0)
                bIntegersOK = false;

            // Check to see if all operators are the same AND we must have 3 of them
            if (operator1.Text.Equals(operator2.Text) && operator1.Text.Equals(operator3.Text))
                bIntegersOK = false;

            // Too big a number?
            if (total7 > 10000)
                bIntegersOK = false;

            // False makes the constructor draw a whole new game, operators included.
            return bIntegersOK;
        }

        private void newGame_Click(object sender, RoutedEventArgs e)
        {
            // Starting over means going back to the main page rather than drawing again on this
            // page.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void hint_Click(object sender, RoutedEventArgs e)
        {
            // All numbers selected? Return if so, nothing to do
            if (!value1.IsEnabled && !value2.IsEnabled && !value3.IsEnabled && !value4.IsEnabled
                && !value5.IsEnabled && !value6.IsEnabled && !value7.IsEnabled && !value8.IsEnabled)
                return;

            // The early return above ensures at least one picker is still enabled, so this loop
            // always finds one and ends.
            bool bDataEntered = false;
            while (!bDataEntered)
            {
                Random r = new Random();

                // pick one segment between 1 and 8
                int nSegment = r.Next(1, 9);
                // r.Next(1, 9) yields 1 to 8. Segment n reveals randomList[n - 1]; if that picker
                // is already disabled, nothing happens and the loop draws again.
                if (nSegment == 1)
                {
                    if (value1.IsEnabled)
                    {
                        // The picker items are strings, so the answer value is set as its string
                        // form. Disabling the picker keeps the revealed value fixed and marks it
                        // as used for later hints.
                        value1.SelectedItem = randomList[0].ToString();
                        value1.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 2)
                {
                    if (value2.IsEnabled)
                    {
                        value2.SelectedItem = randomList[1].ToString();
                        value2.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 3)
                {
                    if (value3.IsEnabled)
                    {
                        value3.SelectedItem = randomList[2].ToString();
                        value3.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 4)
                {
                    if (value4.IsEnabled)
                    {
                        value4.SelectedItem = randomList[3].ToString();
                        value4.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 5)
                {
                    if (value5.IsEnabled)
                    {
                        value5.SelectedItem = randomList[4].ToString();
                        value5.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 6)
                {
                    if (value6.IsEnabled)
                    {
                        value6.SelectedItem = randomList[5].ToString();
                        value6.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 7)
                {
                    if (value7.IsEnabled)
                    {
                        value7.SelectedItem = randomList[6].ToString();
                        value7.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
                else if (nSegment == 8)
                {
                    if (value8.IsEnabled)
                    {
                        value8.SelectedItem = randomList[7].ToString();
                        value8.IsEnabled = false;
                        bDataEntered = true;
                    }
                }
            }

            // Counted once per successful hint; the early return above adds no penalty.
            numberOfHints++;            
        }

        private void solvedIt_Click(object sender, RoutedEventArgs e)
        {
            // This is set before the answer is checked, so the clock stops on a correct or a wrong
            // answer. On an exception the catch below starts it again.
            bSolvedIt = true;

            // Calculate the total. 
            // First calculate each bracketed portion
            try
            {
                // Whatever values they are, we need to run them through our formula.
                int number1 = Convert.ToInt32(value1.SelectedItem);
                // A picker left on "TBC" makes the conversion throw a FormatException, which is
                // handled by the catch below.
                int number2 = Convert.ToInt32(value2.SelectedItem);
                int number3 = Convert.ToInt32(value3.SelectedItem);
                int number4 = Convert.ToInt32(value4.SelectedItem);
                int number5 = Convert.ToInt32(value5.SelectedItem);
                int number6 = Convert.ToInt32(value6.SelectedItem);
                int number7 = Convert.ToInt32(value7.SelectedItem);
                int number8 = Convert.ToInt32(value8.SelectedItem);

                // The totals are computed with the same formula and operators as in CreateNewGame,
                // but from the slot order the player chose.
                int total1 = 0; int total2 = 0; int total3 = 0; int total4 = 0; int total5 = 0; int total6 = 0; int total7 = 0;

                // Any arrangement whose result equals the target counts as solved, not only the
                // hidden randomList order.
                if (operator1.Text == "+")
                    total1 = number1 + number2;
                else if (operator1.Text == "-")
                    total1 = number1 - number2;
                else if (operator1.Text == "x")
                    total1 = number1 * number2;
                else if (operator1.Text == "/")
                    total1 = number1 / number2;

                if (operator3.Text == "+")
                    total2 = number3 + number4;
                else if (operator3.Text == "-")
                    total2 = number3 - number4;
                else if (operator3.Text == "x")
                    total2 = number3 * number4;
                else if (operator3.Text == "/")
                    total2 = number3 / number4;

                if (operator5.Text == "+")
                    total3 = number5 + number6;
                else if (operator5.Text == "-")
                    total3 = number5 - number6;
                else if (operator5.Text == "x")
                    total3 = number5 * number6;
                else if (operator5.Text == "/")
                    total3 = number5 / number6;

                if (operator7.Text == "+")
                    total4 = number7 + number8;
                else if (operator7.Text == "-")
                    total4 = number7 - number8;
                else if (operator7.Text == "x")
                    total4 = number7 * number8;
                else if (operator7.Text == "/")
                    total4 = number7 / number8;

                if (operator2.Text == "+")
                    total5 = total1 + total2;
                else if (operator2.Text == "-")
                    total5 = total1 - total2;
                else if (operator2.Text == "x")
                    total5 = total1 * total2;
                else if (operator2.Text == "/")
                    total5 = total1 / total2;

                if (operator6.Text == "+")
                    total6 = total3 + total4;
                else if (operator6.Text == "-")
                    total6 = total3 - total4;
                else if (operator6.Text == "x")
                    total6 = total3 * total4;
                else if (operator6.Text == "/")
                    total6 = total3 / total4;

                if (operator4.Text == "+")
                    total7 = total5 + total6;
                else if (operator4.Text == "-")
                    total7 = total5 - total6;
                else if (operator4.Text == "x")
                    total7 = total5 * total6;
                else if (operator4.Text == "/")
                    total7 = total5 / total6;

                // Compare the two totals
                if (total7 == Convert.ToInt32(textTotalNumber.Text))
                {
                    // The hint count appears only in the message; the time penalty has already
                    // been added to timeUsed.
                    if (numberOfHints > 0)
                        message.Text = "Congratulations! You used " + numberOfHints.ToString() + " hints.";
                    else
                        message.Text = "Congratulations! You solved it!";

                    // Converts the last ticked timeUsed to seconds. Example: 1 hour, 2 minutes and
                    // 5 seconds gives 3600 + 120 + 5 = 3725. It can lag the real time by up to one
                    // tick, and is zero if no tick has run yet.
                    int Fulltime = (timeUsed.Hours * 3600) + (timeUsed.Minutes * 60) + timeUsed.Seconds;
                    // The leaderboard page gets the game type, the time in seconds and the finish
                    // time formatted as day/month/year.
                    NavigationService.Navigate(new Uri("/AddToLeaderBoardPage.xaml?dl=tricky&time=" + Fulltime +
                        "&DateTime=" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), UriKind.Relative));
                }
                else
                {
                    // Shows total7, which here is the total of the player's own arrangement.
                    message.Text = "Sorry, but the NumberDrum total was " + total7.ToString();
                    // bSolvedIt stays true, so the clock stays frozen. With every picker disabled,
                    // hint_Click would also return at once.
                    hint.IsEnabled = false;
                    solvedIt.IsEnabled = false;
                    value1.IsEnabled = false;
                    value2.IsEnabled = false;
                    value3.IsEnabled = false;
                    value4.IsEnabled = false;
                    value5.IsEnabled = false;
                    value6.IsEnabled = false;
                    value7.IsEnabled = false;
                    value8.IsEnabled = false;
                }
            }
            catch
            {
                // Reached when a slot is still on "TBC" or when the player's arrangement divides
                // by zero. Controls stay enabled and the clock runs again.
                bSolvedIt = false;
                message.Text = "We could not calculate the NumberDrum total.";
            }
        }
    }
}
