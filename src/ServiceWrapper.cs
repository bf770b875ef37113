/*
 * Opens a WCF client channel for contract T over net.tcp and makes every operation of it serialize
 * with the contract's own known types. The constructor builds the address, applies
 * TiposConocidosBehavior to the endpoint and only then creates the channel, so the replaced
 * serializer behaviors are the ones the channel uses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(), "net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name);
            TiposConocidosBehavior.Aplicar(fabrica.Endpoint);
            Channel = fabrica.CreateChannel();
        }
    }

    // Serializa cada operación con los ServiceKnownType del contrato (object[] en parámetros object),
    // también donde el runtime de WCF no se los pasa al serializador (Mono, en operaciones síncronas).
    public class TiposConocidosBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        public TiposConocidosBehavior(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // The knownTypes argument is ignored and operacion.KnownTypes is passed instead, so
            // the result does not depend on what the runtime supplies.
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidosBehavior(operacion));
            }
        }
    }
}
