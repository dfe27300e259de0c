// Stand-in for the native transport "mrs": the record framing and the cipher that both the client
// side (Mrs.*) and the stand-in servers speak. Not the native wire format, which is not here.
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// One record stream over a byte stream. A record is [u32 payload length][u16 payload type]
/// [u16 options][u32 sequence number][payload], little-endian. Option bit 1 marks an encrypted
/// payload (AES-CBC, a fresh IV in front), keyed by an ECDH (P-256) exchange of KEY_EXCHANGE
/// records; bits 2 and 4 (unreliable, unsequenced) are carried and otherwise ignored over TCP.
/// Writes may come from any thread; reads from one.
/// </summary>
public sealed class MrsRecordLink : IDisposable
{
    public const ushort KEY_EXCHANGE = 0xffff;
    const int HeaderLength = 12;
    const int MaxPayloadLength = 1 << 24;

    readonly Stream m_stream;
    readonly object m_writeLock = new object();
    readonly ECDiffieHellman m_ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
    Aes m_aes;
    bool m_keySent;
    uint m_seqnum;

    public MrsRecordLink(Stream stream)
    {
        m_stream = stream;
    }

    /// <summary>Sends this side's public key.</summary>
    public void SendKeyExchange()
    {
        m_keySent = true;
        byte[] key = m_ecdh.PublicKey.ExportSubjectPublicKeyInfo();
        Write(0, KEY_EXCHANGE, key, key.Length);
    }

    /// <summary>
    /// Takes the peer's public key from a KEY_EXCHANGE record, answering with this side's key
    /// first if it has not sent it. Returns true when this side started the exchange.
    /// </summary>
    bool AcceptKeyExchange(byte[] peerKey)
    {
        bool started = m_keySent;
        if (!m_keySent)
        {
            SendKeyExchange();
        }
        using (ECDiffieHellman peer = ECDiffieHellman.Create())
        {
            peer.ImportSubjectPublicKeyInfo(peerKey, out _);
            Aes aes = Aes.Create();
            aes.Key = m_ecdh.DeriveKeyFromHash(peer.PublicKey, HashAlgorithmName.SHA256);
            m_aes = aes;
        }
        return started;
    }

    /// <summary>Frames and sends one record; the encrypt bit is dropped before the key exchange.</summary>
    public void Write(ushort options, ushort payloadType, byte[] data, int length)
    {
        byte[] payload = new byte[length];
        if (length > 0)
        {
            Buffer.BlockCopy(data, 0, payload, 0, length);
        }
        if ((options & 1) != 0)
        {
            if (m_aes == null)
            {
                options &= unchecked((ushort)~1);
            }
            else
            {
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] cipher = m_aes.EncryptCbc(payload, iv);
                payload = new byte[16 + cipher.Length];
                Buffer.BlockCopy(iv, 0, payload, 0, 16);
                Buffer.BlockCopy(cipher, 0, payload, 16, cipher.Length);
            }
        }
        byte[] frame = new byte[HeaderLength + payload.Length];
        lock (m_writeLock)
        {
            BitConverter.TryWriteBytes(frame.AsSpan(0), (uint)payload.Length);
            BitConverter.TryWriteBytes(frame.AsSpan(4), payloadType);
            BitConverter.TryWriteBytes(frame.AsSpan(6), options);
            BitConverter.TryWriteBytes(frame.AsSpan(8), m_seqnum++);
            Buffer.BlockCopy(payload, 0, frame, HeaderLength, payload.Length);
            m_stream.Write(frame, 0, frame.Length);
            m_stream.Flush();
        }
    }

    /// <summary>
    /// Blocks for the next record and returns it decrypted; false at the end of the stream. A key
    /// exchange record is answered and taken here; it is returned (as KEY_EXCHANGE) only to the
    /// side that started the exchange, once the link is keyed. Throws InvalidDataException on a
    /// malformed record.
    /// </summary>
    public bool Read(out ushort options, out ushort payloadType, out uint seqnum, out byte[] payload)
    {
        while (ReadRecord(out options, out payloadType, out seqnum, out payload))
        {
            if (payloadType != KEY_EXCHANGE || AcceptKeyExchange(payload))
            {
                return true;
            }
        }
        return false;
    }

    bool ReadRecord(out ushort options, out ushort payloadType, out uint seqnum, out byte[] payload)
    {
        options = payloadType = 0;
        seqnum = 0;
        payload = null;
        byte[] header = new byte[HeaderLength];
        if (!ReadExactly(header))
        {
            return false;
        }
        uint length = BitConverter.ToUInt32(header, 0);
        payloadType = BitConverter.ToUInt16(header, 4);
        options = BitConverter.ToUInt16(header, 6);
        seqnum = BitConverter.ToUInt32(header, 8);
        if (length > MaxPayloadLength)
        {
            throw new InvalidDataException("record too long: " + length);
        }
        payload = new byte[length];
        if (!ReadExactly(payload))
        {
            throw new InvalidDataException("record cut short");
        }
        if ((options & 1) != 0)
        {
            if (m_aes == null || payload.Length < 16)
            {
                throw new InvalidDataException("encrypted record without a key");
            }
            try
            {
                payload = m_aes.DecryptCbc(payload.AsSpan(16), payload.AsSpan(0, 16));
            }
            catch (CryptographicException e)
            {
                throw new InvalidDataException("record does not decrypt", e);
            }
        }
        return true;
    }

    bool ReadExactly(byte[] target)
    {
        int read = 0;
        while (read < target.Length)
        {
            int n = m_stream.Read(target, read, target.Length - read);
            if (n <= 0)
            {
                if (read == 0)
                {
                    return false;
                }
                throw new InvalidDataException("record cut short");
            }
            read += n;
        }
        return true;
    }

    public void Dispose()
    {
        m_stream.Dispose();
        m_ecdh.Dispose();
        m_aes?.Dispose();
    }
}
