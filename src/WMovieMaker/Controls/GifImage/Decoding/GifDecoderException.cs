/*
 * An internal Exception subtype with the four conventional constructors; the protected one taking
 * SerializationInfo lets the [Serializable] type be rebuilt when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace WMovieMaker.Controls.GifImage.Decoding
{
    [Serializable]
    internal class GifDecoderException : Exception
    {
        internal GifDecoderException()
        {
        }

        internal GifDecoderException(string message) : base(message)
        {
        }

        internal GifDecoderException(string message, Exception inner) : base(message, inner)
        {
        }

        protected GifDecoderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
