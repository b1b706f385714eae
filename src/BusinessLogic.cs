using System;

namespace WelraTor.NumberDrum
{
    public class BusinessLogic
    {
        // One generator for all calls: generators made in quick succession would share a
        // clock seed and give the same values.
        static Random random = new Random();

        /// <summary>
        /// Returns one of the operator symbols that the page compares against. Multiplication is
        /// "x", not "*".
        /// </summary>
        internal string GenerateRandomOperator()
        {
            int number = random.Next(1, 5);

            switch (number.ToString())
            {
                case "1":
                    return "+";
                case "2":
                    return "-";
                case "3":
                    return "x";
                case "4":
                    return "/";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns a number from Random.Next(1, 999), which is 1 through 998.
        /// </summary>
        internal int GenerateRandomValue()
        {
            int number = random.Next(1, 999);
            return number;
        }
    }
}
