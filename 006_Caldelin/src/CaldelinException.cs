/*
 * An exception that carries a set of CaldelinExceptionFlags bits and an optional text to prepend
 * to a literal. Every public constructor ends in the three-argument one. The two-argument forms
 * default either the flags to AskSureIfRunning or the prepend text to null. Each boolean property
 * tests one bit of the flags, so assigning Flags later changes what they report.
 */
using System;

namespace Caldelin {
  // Serializable, as HandleUrl throws it over remoting to PublishAPI's caller.
  [Serializable]
  public class CaldelinException : Exception {
    private CaldelinExceptionFlags flags_;
    /// <summary>
    /// Sets only the AskSureIfRunning bit, so NoBugReport reads false for exceptions built this
    /// way.
    /// </summary>
    public CaldelinException(String message,
      String prependToLiteral
    ) : this(message, prependToLiteral,
      CaldelinExceptionFlags.AskSureIfRunning
    ) {
    }
    /// <summary>
    /// Leaves PrependToLiteral null.
    /// </summary>
    public CaldelinException(String message,
      CaldelinExceptionFlags flags
    ) : this(message, null, flags) {
    }
    private String prependToLiteral_ = null;
    public CaldelinException(String message,
      String prependToLiteral,
      CaldelinExceptionFlags flags
    ) : base(message) {
      this.prependToLiteral_ = prependToLiteral;
      this.flags_ = flags;

    }
    /// <summary>
    /// Deserialization constructor; it only hands info and context to the base.
    /// </summary>
    protected CaldelinException(System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context
    ) : base(info, context) {
    }


    public CaldelinExceptionFlags Flags {
      get {
        return this.flags_;
      }
      set {
        this.flags_ = value;
      }
    }

    /// <summary>
    /// True whenever the NoBugReport bit is set, whatever other bits are set with it.
    /// </summary>
    public bool NoBugReport {
      get {
        return ((this.flags_ & CaldelinExceptionFlags.NoBugReport)!=0);
      }
    }
    public bool AskSureIfRunning {
      get {
        return ((this.flags_ & CaldelinExceptionFlags.AskSureIfRunning)!=0);
      }
    }

    public String PrependToLiteral {
      get {
        return prependToLiteral_;
      }
      set {
        prependToLiteral_ = value;
      }
    }
  }
}
