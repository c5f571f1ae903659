/*
 * Turns integers into lists of digit textures in red, green or blue, plus a red "a/b" form. Each
 * digit is found by dividing by the descending powers of ten in divisionNumbers, from index
 * startsFrom up to but not including endAt, and subtracting what that place consumed. Every method
 * clears and returns the one numberBuild list, so a list from an earlier call changes on the next
 * call and has to be used or copied first. The WithoutZeros variants drop leading zeros but still
 * show a single 0 for zero.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SandWars
{
    public class NumberBuilder
    {

        /// <summary>
        /// Indices match the texture arrays: digits 0-9 sit at their own value, Slash at 10, and
        /// Count sizes the arrays.
        /// </summary>
        private enum BuildableNumbers
        {
            Number0 = 0,
            Number1,
            Number2,
            Number3,
            Number4,
            Number5,
            Number6,
            Number7,
            Number8,
            Number9,
            Slash,
            Count
        }
        /// <summary>
        /// Index i holds 10^(7-i), so startsFrom 5 and endAt 8 yield the hundreds, tens and ones
        /// digits.
        /// </summary>
        private int[] divisionNumbers = new int[8] { 10000000, 1000000, 100000, 10000, 1000, 100, 10, 1 };
        /// <summary>
        /// Scratch digits for the current call, at most one per divisor.
        /// </summary>
        private int[] fetchNumber = new int[8];
        private Texture2D[] numbersBlue = new Texture2D[(int)BuildableNumbers.Count];
        private Texture2D[] numbersRed = new Texture2D[(int)BuildableNumbers.Count];
        private Texture2D[] numbersGreen = new Texture2D[(int)BuildableNumbers.Count];
        /// <summary>
        /// Result list shared by every Produce method.
        /// </summary>
        private List<Texture2D> numberBuild = new List<Texture2D>();

        /// <summary>
        /// Loads 11 textures per colour from the content pipeline, in BuildableNumbers order.
        /// </summary>
        public NumberBuilder()
        {
            numbersRed[0] = Arena.Content.Load<Texture2D>("Numbers//Number0Red");
            numbersRed[1] = Arena.Content.Load<Texture2D>("Numbers//Number1Red");
            numbersRed[2] = Arena.Content.Load<Texture2D>("Numbers//Number2Red");
            numbersRed[3] = Arena.Content.Load<Texture2D>("Numbers//Number3Red");
            numbersRed[4] = Arena.Content.Load<Texture2D>("Numbers//Number4Red");
            numbersRed[5] = Arena.Content.Load<Texture2D>("Numbers//Number5Red");
            numbersRed[6] = Arena.Content.Load<Texture2D>("Numbers//Number6Red");
            numbersRed[7] = Arena.Content.Load<Texture2D>("Numbers//Number7Red");
            numbersRed[8] = Arena.Content.Load<Texture2D>("Numbers//Number8Red");
            numbersRed[9] = Arena.Content.Load<Texture2D>("Numbers//Number9Red");
            numbersRed[10] = Arena.Content.Load<Texture2D>("Numbers//SlashRed");

            numbersGreen[0] = Arena.Content.Load<Texture2D>("Numbers//Number0Green");
            numbersGreen[1] = Arena.Content.Load<Texture2D>("Numbers//Number1Green");
            numbersGreen[2] = Arena.Content.Load<Texture2D>("Numbers//Number2Green");
            numbersGreen[3] = Arena.Content.Load<Texture2D>("Numbers//Number3Green");
            numbersGreen[4] = Arena.Content.Load<Texture2D>("Numbers//Number4Green");
            numbersGreen[5] = Arena.Content.Load<Texture2D>("Numbers//Number5Green");
            numbersGreen[6] = Arena.Content.Load<Texture2D>("Numbers//Number6Green");
            numbersGreen[7] = Arena.Content.Load<Texture2D>("Numbers//Number7Green");
            numbersGreen[8] = Arena.Content.Load<Texture2D>("Numbers//Number8Green");
            numbersGreen[9] = Arena.Content.Load<Texture2D>("Numbers//Number9Green");
            numbersGreen[10] = Arena.Content.Load<Texture2D>("Numbers//SlashGreen");

            numbersBlue[0] = Arena.Content.Load<Texture2D>("Numbers//Number0Blue");
            numbersBlue[1] = Arena.Content.Load<Texture2D>("Numbers//Number1Blue");
            numbersBlue[2] = Arena.Content.Load<Texture2D>("Numbers//Number2Blue");
            numbersBlue[3] = Arena.Content.Load<Texture2D>("Numbers//Number3Blue");
            numbersBlue[4] = Arena.Content.Load<Texture2D>("Numbers//Number4Blue");
            numbersBlue[5] = Arena.Content.Load<Texture2D>("Numbers//Number5Blue");
            numbersBlue[6] = Arena.Content.Load<Texture2D>("Numbers//Number6Blue");
            numbersBlue[7] = Arena.Content.Load<Texture2D>("Numbers//Number7Blue");
            numbersBlue[8] = Arena.Content.Load<Texture2D>("Numbers//Number8Blue");
            numbersBlue[9] = Arena.Content.Load<Texture2D>("Numbers//Number9Blue");
            numbersBlue[10] = Arena.Content.Load<Texture2D>("Numbers//SlashBlue");
        }

        /// <summary>
        /// Fixed-width red digits with leading zeros kept. toBuildFrom must be non-negative and
        /// below ten times divisionNumbers[startsFrom] so each quotient is one digit that indexes
        /// the texture array. Example: 305 with startsFrom 5 and endAt 8 gives 3, 0, 5.
        /// </summary>
        public List<Texture2D> ProduceIntRed(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            // Runs endAt - startsFrom times; endAt may be at most 8.
            for (int i = startsFrom; i < endAt; i++)
            {
                // The quotient is the digit at this place; subtracting number times the divisor
                // leaves the lower places for the next divisor.
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            // Cleared only after the digits are found; the list returned by the previous call is
            // overwritten here.
            numberBuild.Clear();

            for (int i = 0; i < fetch; i++)
            {
                numberBuild.Add(numbersRed[fetchNumber[i]]);
            }

            return numberBuild;
        }

        /// <summary>
        /// Like ProduceIntRed but skips digits until a non-zero one appears: 42 with startsFrom 5
        /// skips the hundreds 0, then gives 4 and 2.
        /// </summary>
        public List<Texture2D> ProduceIntRedWithoutZeros(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            for (int i = startsFrom; i < endAt; i++)
            {
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                // A skipped zero consumes nothing, so toBuildFrom needs no reduction here.
                if (number == 0 && fetch == 0)
                    continue;

                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            numberBuild.Clear();

            // Every place was zero, so a single 0 is shown rather than an empty list.
            if (fetch == 0)
            {
                numberBuild.Add(numbersRed[0]);
            }
            else
            {
                for (int i = 0; i < fetch; i++)
                {
                    numberBuild.Add(numbersRed[fetchNumber[i]]);
                }
            }

            return numberBuild;
        }

        /// <summary>
        /// Blue counterpart of ProduceIntRed, with the same range rules.
        /// </summary>
        public List<Texture2D> ProduceIntBlue(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            for (int i = startsFrom; i < endAt; i++)
            {
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            numberBuild.Clear();

            for (int i = 0; i < fetch; i++)
            {
                numberBuild.Add(numbersBlue[fetchNumber[i]]);
            }

            return numberBuild;
        }

        /// <summary>
        /// Blue counterpart of ProduceIntRedWithoutZeros.
        /// </summary>
        public List<Texture2D> ProduceIntBlueWithoutZeros(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            for (int i = startsFrom; i < endAt; i++)
            {
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                if (number == 0 && fetch == 0)
                    continue;

                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            numberBuild.Clear();

            if (fetch == 0)
            {
                numberBuild.Add(numbersBlue[0]);
            }
            else
            {
                for (int i = 0; i < fetch; i++)
                {
                    numberBuild.Add(numbersBlue[fetchNumber[i]]);
                }
            }

            return numberBuild;
        }
        /// <summary>
        /// Green counterpart of ProduceIntRed.
        /// </summary>
        public List<Texture2D> ProduceIntGreen(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            for (int i = startsFrom; i < endAt; i++)
            {
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            numberBuild.Clear();

            for (int i = 0; i < fetch; i++)
            {
                numberBuild.Add(numbersGreen[fetchNumber[i]]);
            }

            return numberBuild;
        }

        /// <summary>
        /// Green counterpart of ProduceIntRedWithoutZeros.
        /// </summary>
        public List<Texture2D> ProduceIntGreenWithoutZeros(int toBuildFrom, int startsFrom, int endAt)
        {
            int number;
            int restWork = 0;
            int fetch = 0;

            for (int i = startsFrom; i < endAt; i++)
            {
                number = toBuildFrom / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                if (number == 0 && fetch == 0)
                    continue;
                
                fetchNumber[fetch++] = number;
                toBuildFrom -= restWork;
            }

            numberBuild.Clear();

            if (fetch == 0)
            {
                numberBuild.Add(numbersGreen[0]);
            }
            else
            {
                for (int i = 0; i < fetch; i++)
                {
                    numberBuild.Add(numbersGreen[fetchNumber[i]]);
                }
            }

            return numberBuild;
        }

        /// <summary>
        /// Builds red "first/second" from two numbers using only the tens and ones places, so each
        /// must lie in 0-99. Example: 7 and 12 give 7, slash, 1, 2. Unlike the WithoutZeros methods
        /// there is no 0 fallback, so a zero value adds no digits on its side of the slash.
        /// </summary>
        public List<Texture2D> ProduceIntWave(int first, int second)
        {
            const int start = 6;
            int number;
            int restWork = 0;
            int fetch = 0;

            int input = first;
            numberBuild.Clear();
            // start 6 selects the divisors 10 and 1.
            for (int i = start; i < 8; i++)
            {
                number = input / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                if (number == 0 && fetch == 0)
                    continue;

                // fetch only marks that a non-zero digit was seen; digits are appended straight to
                // numberBuild.
                fetch++;
                input -= restWork;
                numberBuild.Add(numbersRed[number]);
            }
            numberBuild.Add(numbersRed[(int)BuildableNumbers.Slash]);

            restWork = 0;
            // Reset so leading zeros of second are skipped independently of first.
            fetch = 0;

            input = second;
            for (int i = start; i < 8; i++)
            {
                number = input / divisionNumbers[i];
                restWork = number * divisionNumbers[i];
                if (number == 0 && fetch == 0)
                    continue;

                fetch++;
                input -= restWork;
                numberBuild.Add(numbersRed[number]);
            }
            return numberBuild;
        }

    }
}
