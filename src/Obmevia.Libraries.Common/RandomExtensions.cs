namespace Obmevia.Libraries.Common
{
    using System;
    using System.Linq;

    /// <summary>
    /// Provides extension methods for <see cref="Random"/>
    /// </summary>
	public static class RandomExtensions
	{
        /// <summary>
        /// Generates a random number of given length.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object.</param>
        /// <param name="length">The length, must larger than 0 and less than or equal to 8.</param>
        /// <returns>A string with given length.</returns>
        public static string GenerateDigits(this Random random, int length)
        {
            if (length <= 0 || length > 8) throw new ArgumentOutOfRangeException("length");
            random = random ?? new Random();
            // The value is padded to at least 8 digits, then its lowest digits are taken first;
            // for example 1234 gives "43210000", and length 3 gives "432".
            return random.Next().ToString("d8").Reverse().Take(length).JoinAsString("");
        }
	}
}
