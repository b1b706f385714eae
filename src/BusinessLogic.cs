using System;

namespace WelraTor.NumberDrum
{
    public class BusinessLogic
    {
        /// <summary>
        /// Returns one of the operator symbols that the page compares against. Multiplication is
        /// "x", not "*".
        /// </summary>
        internal string GenerateRandomOperator()
        {
            Random random = new Random();
            int number = random.Next(1, 4);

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
            Random random = new Random();
            int number = random.Next(1, 999);
            return number;
        }
    }
}
