/*
 * A number puzzle: four random numbers and three random operators are drawn, and the numbers are
 * placed in a hidden shuffled order to form (a op1 b) op2 (c op3 d), whose total is shown to the
 * player. The constructor keeps calling CreateNewGame until a draw passes its checks, then fills
 * the four pickers with the numbers and starts a one-second timer. The shuffled randomList is
 * shared state: hint_Click reveals slots from it, and the timer adds a time penalty per hint.
 * solvedIt_Click evaluates the player's picks in the same order, stops the timer through bSolvedIt
 * and, on a match, sends the elapsed seconds to the leaderboard page.
 */
namespace WelraTor.NumberDrum
{
    using Microsoft.Phone.Controls;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Easy Game
    /// </summary>
    public partial class EasyGame : PhoneApplicationPage
    {
        // Constructor
        public EasyGame()
        {
            // This has to run first, because CreateNewGame writes into the operator and segment
            // text controls that are declared in the XAML.
            this.InitializeComponent();

            this.bl = new BusinessLogic();
            this.integers = new List<int>();

            bool createGameSuccessfull = false;

            // There is no attempt limit, so a rejected draw is simply redrawn, and the constructor
            // returns only after a game passes every check in CreateNewGame.
            while (createGameSuccessfull == false)
                createGameSuccessfull = CreateNewGame();

            // Item 0 is the "TBC" placeholder and the four numbers follow in ascending order. Each
            // picker gets the same items, and their order does not follow the hidden randomList
            // placement.
            this.value1.Items.Add("TBC");
            this.value1.Items.Add(this.integers[0].ToString());
            this.value1.Items.Add(this.integers[1].ToString());
            this.value1.Items.Add(this.integers[2].ToString());
            this.value1.Items.Add(this.integers[3].ToString());

            this.value2.Items.Add("TBC");
            this.value2.Items.Add(this.integers[0].ToString());
            this.value2.Items.Add(this.integers[1].ToString());
            this.value2.Items.Add(this.integers[2].ToString());
            this.value2.Items.Add(this.integers[3].ToString());

            this.value3.Items.Add("TBC");
            this.value3.Items.Add(this.integers[0].ToString());
            this.value3.Items.Add(this.integers[1].ToString());
            this.value3.Items.Add(this.integers[2].ToString());
            this.value3.Items.Add(this.integers[3].ToString());

            this.value4.Items.Add("TBC");
            this.value4.Items.Add(this.integers[0].ToString());
            this.value4.Items.Add(this.integers[1].ToString());
            this.value4.Items.Add(this.integers[2].ToString());
            this.value4.Items.Add(this.integers[3].ToString());

            //init timer
            this.startTime = System.DateTime.Now;

            // The one-second interval sets how often the "Time played" text is refreshed;
            // startTime is set just before, so the first tick shows about one second.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Supplies the random operators.
        /// </summary>
        private BusinessLogic bl;
        /// <summary>
        /// The four drawn numbers, sorted, used only to fill the pickers.
        /// </summary>
        private System.Collections.Generic.List<int> integers;
        /// <summary>
        /// The hidden solution: the numbers in the slot order used to compute the total and to give
        /// hints.
        /// </summary>
        private List<int> randomList = new List<int>();
        /// <summary>
        /// When true, the timer stops updating the time display.
        /// </summary>
        private bool bSolvedIt = false;
        /// <summary>
        /// Each hint adds 300 seconds to the displayed time.
        /// </summary>
        private int numberOfHints = 0;
        private System.DateTime startTime;
        private System.TimeSpan timeUsed;

        /// <summary>
        /// Create a new NumberDrum game
        /// </summary>
        /// <returns></returns>
        private bool CreateNewGame()
        {
            // Only "+", "-", "x" and "/" are recognized below; any other text leaves that partial
            // total at 0.
            this.operator1.Text = bl.GenerateRandomOperator();
            this.operator2.Text = bl.GenerateRandomOperator();
            this.operator3.Text = bl.GenerateRandomOperator();

            // Next's upper bound is exclusive, so the ranges are 1–99, 1–999, 1–15 and 1–999.
            // Because every number is at least 1, a "/" inside a pair never divides by zero.
            Random random = new Random();
            int int1 = random.Next(1, 100);
            textSegment1.Text = int1.ToString();

            int int2 = random.Next(1, 1000);
            textSegment2.Text = int2.ToString();

            int int3 = random.Next(1, 16);
            textSegment3.Text = int3.ToString();

            int int4 = random.Next(1, 1000);
            textSegment4.Text = int4.ToString();

            // The segment texts above show the numbers in drawing order, while this sorted copy
            // feeds the pickers.
            integers.Clear();
            integers.Add(int1);
            integers.Add(int2);
            integers.Add(int3);
            integers.Add(int4);
            integers.Sort();

            List<int> intList = new System.Collections.Generic.List<int>();

            intList.Add(int1);
            intList.Add(int2);
            intList.Add(int3);
            intList.Add(int4);

            // Each pass moves one random element from intList into randomList. For example, from
            // [40, 7, 3, 250], picking index 2 gives [3] and leaves [40, 7, 250]; four passes give
            // a random permutation.
            Random randomRemover = new Random();
            int rndNumber = 0;

            this.randomList.Clear();

            while (intList.Count > 0)
            {
                rndNumber = randomRemover.Next(0, intList.Count);
                this.randomList.Add(intList[rndNumber]);
                intList.RemoveAt(rndNumber);
            }

            int segment1and2total = 0;
            int segment3and4total = 0;
            int gameTotal = 0;

            // The pairs are evaluated first and then joined by operator2. For example, with [12,
            // 5, 3, 7] and "x", "+", "-", the totals are 60 and -4, giving 56. "/" is integer
            // division, so 7 / 2 gives 3.
            if (this.operator1.Text == "+")
            {
                segment1and2total = randomList[0] + randomList[1];
            }
            else if (this.operator1.Text == "-")
                segment1and2total = randomList[0] - randomList[1];
            else if (this.operator1.Text == "x")
                segment1and2total = randomList[0] * randomList[1];
            else if (this.operator1.Text == "/")
                segment1and2total = randomList[0] / randomList[1];

            if (this.operator3.Text == "+")
                segment3and4total = randomList[2] + randomList[3];
            else if (this.operator3.Text == "-")
                segment3and4total = randomList[2] - randomList[3];
            else if (this.operator3.Text == "x")
                segment3and4total = randomList[2] * randomList[3];
            else if (this.operator3.Text == "/")
                segment3and4total = randomList[2] / randomList[3];

            if (this.operator2.Text == "+")
                gameTotal = segment1and2total + segment3and4total;
            else if (this.operator2.Text == "-")
                gameTotal = segment1and2total - segment3and4total;
            else if (this.operator2.Text == "x")
                gameTotal = segment1and2total * segment3and4total;
            else if (this.operator2.Text == "/")
            {
                // A pair joined by "-" can be zero (7 - 7), so the draw is rejected here instead
                // of throwing DivideByZeroException.
                if (segment3and4total == 0)
                    return false;

                gameTotal = segment1and2total / segment3and4total;
            }

            // This is written on every attempt, but the loop stops at the first accepted draw, so
            // the value left showing belongs to it.
            this.textTotalNumber.Text = gameTotal.ToString();

            //check for > 0, no float
            bool createGameSuccessfull = true;

            //answer must be bigger then 0
            if (gameTotal <= 0)
                createGameSuccessfull = false;

            //answer may not be float
            if ((gameTotal % 1) != 0)
                createGameSuccessfull = false;

            //there can be the same operator more then one time
            if (this.operator1.Text.Equals(this.operator2.Text) && this.operator1.Text.Equals(this.operator3.Text))
                createGameSuccessfull = false;

            //game total must have max 3 digits
            if (gameTotal > 999)
                createGameSuccessfull = false;

            // A draw is rejected when the total is 0 or less, when it is above 999, or when all
            // three operators are the same. So "+", "+", "+" is rejected, while "+", "+", "x" is
            // accepted.
            return createGameSuccessfull;
        }

        private void newGame_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (this.bSolvedIt == false)
            {
                // Each hint shifts the current time forward by 300 seconds. For example, 90
                // seconds of play with 2 hints gives 690 seconds, shown as 0 hours, 11 minutes, 30
                // seconds.
                this.timeUsed = System.DateTime.Now.AddSeconds(this.numberOfHints * 300) - this.startTime;
                if (this.timeUsed.TotalSeconds > 0)
                    this.textBoxTimePlayed.Text = "Time played: " + this.timeUsed.Hours + " hours, " + this.timeUsed.Minutes + " minutes, " + this.timeUsed.Seconds + " seconds.";
            }
        }

        private void hint_Click(object sender, RoutedEventArgs e)
        {
            // Without this guard the loop below would never end once all four pickers are
            // disabled.
            if (this.value1.IsEnabled == false && this.value2.IsEnabled == false && this.value3.IsEnabled == false && this.value4.IsEnabled == false)
                return;

            bool randomSegmentSuccessfull = false;

            while (randomSegmentSuccessfull == false)
            {
                Random random = new Random();
                // This gives 1 to 4. Draws that land on an already disabled picker are retried
                // until an enabled one is found.
                int segmentNumber = random.Next(1, 5);

                if (segmentNumber == 1 && this.value1.IsEnabled == true)
                {
                    // This selects the correct number for the slot from randomList and locks the
                    // picker, so the revealed value cannot be changed.
                    this.value1.SelectedItem = this.randomList[0].ToString();
                    this.value1.IsEnabled = false;
                    randomSegmentSuccessfull = true;
                }
                else if (segmentNumber == 2 && this.value2.IsEnabled == true)
                {
                    this.value2.SelectedItem = this.randomList[1].ToString();
                    this.value2.IsEnabled = false;
                    randomSegmentSuccessfull = true;
                }
                else if (segmentNumber == 3 && this.value3.IsEnabled == true)
                {
                    this.value3.SelectedItem = this.randomList[2].ToString();
                    this.value3.IsEnabled = false;
                    randomSegmentSuccessfull = true;
                }
                else if (segmentNumber == 4 && this.value4.IsEnabled == true)
                {
                    this.value4.SelectedItem = this.randomList[3].ToString();
                    this.value4.IsEnabled = false;
                    randomSegmentSuccessfull = true;
                }
            }

            // The timer turns this count into the time penalty.
            this.numberOfHints++;
        }

        private void solvedIt_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the check, so the timer display stops on a right or a wrong
            // answer. When the answer cannot be parsed, the catch below starts it again.
            this.bSolvedIt = true;

            try
            {
                // The "TBC" placeholder cannot be converted and throws a FormatException, which is
                // handled by the catch below.
                int selectedValue1 = Convert.ToInt32(this.value1.SelectedItem);
                int selectedValue2 = Convert.ToInt32(this.value2.SelectedItem);
                int selectedValue3 = Convert.ToInt32(this.value3.SelectedItem);
                int selectedValue4 = Convert.ToInt32(this.value4.SelectedItem);

                int segment1and2total = 0;
                int segment3and4total = 0;
                int gameTotal = 0;

                // This uses the same grouping as CreateNewGame, so picker n plays the role of
                // randomList[n - 1].
                if (operator1.Text == "+")
                    segment1and2total = selectedValue1 + selectedValue2;
                else if (operator1.Text == "-")
                    segment1and2total = selectedValue1 - selectedValue2;
                else if (operator1.Text == "x")
                    segment1and2total = selectedValue1 * selectedValue2;
                else if (operator1.Text == "/")
                    segment1and2total = selectedValue1 / selectedValue2;

                if (this.operator3.Text == "+")
                    segment3and4total = selectedValue3 + selectedValue4;
                else if (this.operator3.Text == "-")
                    segment3and4total = selectedValue3 - selectedValue4;
                else if (this.operator3.Text == "x")
                    segment3and4total = selectedValue3 * selectedValue4;
                else if (this.operator3.Text == "/")
                    segment3and4total = selectedValue3 / selectedValue4;

                if (this.operator2.Text == "+")
                    gameTotal = segment1and2total + segment3and4total;
                else if (this.operator2.Text == "-")
                    gameTotal = segment1and2total - segment3and4total;
                else if (this.operator2.Text == "x")
                    gameTotal = segment1and2total * segment3and4total;
                else if (this.operator2.Text == "/")
                    gameTotal = segment1and2total / segment3and4total;

                // Only the totals are compared, so any placement that reaches the shown total is
                // accepted, not only the hidden one.
                if (gameTotal == Convert.ToInt32(this.textTotalNumber.Text))
                {
                    //Congratulations
                    //save to leaderboard
                    if (this.numberOfHints > 0)
                        this.message.Text = "Congratulations! You used " + this.numberOfHints + " hints.";
                    else
                        this.message.Text = "Congratulations! You solved it!";

                    // This converts the elapsed time to seconds, including the hint penalty, as
                    // last computed by the timer. For example, 0 hours, 11 minutes, 30 seconds
                    // gives 690.
                    Int32 iTime = this.timeUsed.Hours * 3600 + this.timeUsed.Minutes * 60 + this.timeUsed.Seconds;
                    // The query passes the difficulty "easy", the time in seconds, and a timestamp
                    // in day/month/year format.
                    this.NavigationService.Navigate(new Uri("/AddToLeaderBoardPage.xaml?dl=easy&time=" + iTime + "&DateTime=" + System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), UriKind.Relative));
                }
                else
                {
                    //wrong answer
                    this.message.Text = "Sorry, but the NumberDrum total was " + gameTotal.ToString();

                    // bSolvedIt stays true, so the time display stays frozen. With hint, solve and
                    // all pickers disabled, only the new game button still acts.
                    this.hint.IsEnabled = false;
                    this.solvedIt.IsEnabled = false;
                    this.value1.IsEnabled = false;
                    this.value2.IsEnabled = false;
                    this.value3.IsEnabled = false;
                    this.value4.IsEnabled = false;
                }
            }
            catch
            {
                // This catches "TBC" or other unparsable selections and a zero divisor from the
                // player's placement. The game goes on, so the time display runs again.
                this.bSolvedIt = false;
                // No other state is changed, so the player can adjust the selections and press
                // solve again.
                this.message.Text = "We could not calculate the NumberDrum total.";
            }
        }
    }
}
